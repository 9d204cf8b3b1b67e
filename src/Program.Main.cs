/*
 * Command-line entry point that picks one of five request helpers by the fifth argument. It
 * forwards device, platform and gesture type from the second to fourth arguments and passes the
 * service URL last. It then prints either the transport error or the numeric status and body.
 */
using RestSharp;
using System;
using System.IO;
using static System.Console;

namespace PythonTestApp
{
    public partial class Program
    {
        private const string Usage = "usage: <service url> <device> <platform> <gesture type> single <image file> | verify <image no> <image file> | two <image no> <image file 1> <image file 2> | get | empty";

        public static int Main(string[] args)
        {
            IRestResponse response;
            // With fewer than five arguments the switch value is null, which no case matches, so
            // the usage text is printed. Each when guard checks that the arguments its case reads
            // exist; for example, "two" needs eight arguments to reach args[7].
            switch (args.Length < 5 ? null : args[4])
            {
                case "single" when args.Length > 5:
                    response = AnalyseSingleImage(args[1], args[2], args[3], File.ReadAllBytes(args[5]), args[0]);
                    break;
                case "verify" when args.Length > 6:
                    response = AnalyseVerificationImage(args[1], args[2], args[3], args[5], File.ReadAllBytes(args[6]), args[0]);
                    break;
                case "two" when args.Length > 7:
                    // Base64 text is JSON-safe, as AnalyseTwoImage asks of its images.
                    response = AnalyseTwoImage(args[1], args[2], args[3], args[5],
                        Convert.ToBase64String(File.ReadAllBytes(args[6])), Convert.ToBase64String(File.ReadAllBytes(args[7])), args[0]);
                    break;
                case "get":
                    response = AnalyseByGet(args[1], args[2], args[3], args[0]);
                    break;
                case "empty":
                    response = AnalyseWithoutImage(args[1], args[2], args[3], args[0]);
                    break;
                default:
                    WriteLine(Usage);
                    return 2;
            }
            // A transport failure exits 1. Any HTTP status, error statuses included, exits 0 after
            // the code and body are printed.
            if (response.ErrorException != null)
            {
                WriteLine(response.ErrorException.Message);
                return 1;
            }
            WriteLine((int)response.StatusCode);
            WriteLine(response.Content);
            return 0;
        }
    }
}
