/*
 * Tests Program.Main end to end against a Python stub that one GatesService fixture starts for the
 * ProgramTests class and kills afterwards. Each test captures console output through Run and
 * compares it with the start of the stub's JSON echo built by Seen. Parallelization is off because
 * Run swaps the process-wide Console.Out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PythonTestApp.Tests
{
    // Starts stubs/gates_service.py on a free port for the tests and ends it afterwards.
    public sealed class GatesService : IDisposable
    {
        public readonly string Url;
        private readonly Process service;

        public GatesService()
        {
            int port = FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            string script = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/gates_service.py");
            service = Process.Start("python3", new[] { script, port.ToString() });
            // Polls until the stub accepts a connection, sleeping 100 ms between attempts. Once
            // tries reaches 100 the filter no longer matches, so the 101st failure throws out of
            // the constructor after about ten seconds.
            for (int tries = 0; ; tries++)
            {
                try { new TcpClient("127.0.0.1", port).Dispose(); return; }
                catch (SocketException) when (tries < 100) { Thread.Sleep(100); }
            }
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused loopback port. The port is released at once so
            // the stub can bind it, or so that nothing listens there for the no-service test.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose() => service.Kill();
    }

    public class ProgramTests : IClassFixture<GatesService>
    {
        private readonly string url;

        public ProgramTests(GatesService service) => url = service.Url;

        private static (int code, string output) Run(params string[] args)
        {
            var output = new StringWriter();
            // Main writes through the static Console, so this redirect captures its output until
            // the next Run replaces it.
            Console.SetOut(output);
            return (Program.Main(args), output.ToString());
        }

        private static string Image(int size)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[size]);
            return path;
        }

        private string Call(params string[] command)
        {
            // Fills args[0] to args[3], so the command lands at args[4], where Main switches.
            var (code, output) = Run(new[] { url, "phone", "android", "wave" }.Concat(command).ToArray());
            Assert.Equal(0, code);
            return output;
        }

        /// <summary>
        /// Expected output start: status 200 on its own line, then JSON fields for method, body
        /// length, forwarded headers, the Gesture flag and the content type.
        /// </summary>
        private static string Seen(string method, int length, string gesture, string type = "application/octet-stream") =>
            $"200\n{{\"method\": \"{method}\", \"bodyLength\": {length}, \"Device\": \"phone\", \"platform\": \"android\", " +
            $"\"GestureType\": \"wave\", \"Gesture\": \"{gesture}\", \"Content-Type\": \"{type}\"";

        [Fact]
        public void SingleImageIsPostedAsRawBytes() => Assert.StartsWith(Seen("POST", 5, "False"), Call("single", Image(5)));

        [Fact]
        public void VerificationImage3IsPostedWithGestureTrue() => Assert.StartsWith(Seen("POST", 5, "True"), Call("verify", "3", Image(5)));

        [Fact]
        public void TwoImagesArePostedAsBase64Json() =>
            Assert.StartsWith(Seen("POST", 47, "True", "application/json") + ", \"Binary1Length\": 5, \"Binary2Length\": 7}",
                Call("two", "3", Image(5), Image(7)));

        [Fact]
        public void GetSendsHeadersOnly() => Assert.StartsWith(Seen("GET", 0, "False"), Call("get"));

        [Fact]
        public void EmptyPostSendsHeadersOnly() => Assert.StartsWith(Seen("POST", 0, "False"), Call("empty"));

        [Theory]
        [InlineData("verify")]
        [InlineData("two")]
        public void ImageNumberOtherThan3SendsGestureFalse(string command) =>
            Assert.Contains("\"Gesture\": \"False\"", Call(command, "2", Image(1), Image(1)));

        [Fact]
        public void NoServicePrintsTheConnectionError()
        {
            // FreePort yields a port with no listener, so the request fails to connect and Main
            // exits 1.
            var (code, output) = Run("http://127.0.0.1:" + GatesService.FreePort() + "/", "phone", "android", "wave", "get");
            Assert.Equal(1, code);
            Assert.Contains("Connection refused", output);
        }

        [Theory]
        [InlineData("url", "phone", "android", "wave")]
        [InlineData("url", "phone", "android", "wave", "single")]
        [InlineData("url", "phone", "android", "wave", "dance")]
        public void BadArgumentsPrintUsage(params string[] args)
        {
            // Four arguments, "single" without its file, and an unknown command all reach the
            // default case.
            var (code, output) = Run(args);
            Assert.Equal(2, code);
            Assert.StartsWith("usage:", output);
        }
    }
}
