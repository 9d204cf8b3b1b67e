/*
 * Sends image-analysis requests to the service URL passed in as PythonGatesService, using
 * RestSharp. Each method builds a new client and request, sets the Device, platform and
 * GestureType headers, a Content-Type and a Gesture flag, adds a body when it has one, and runs
 * the call synchronously. The methods share no state, so they can be called in any order. Each
 * returns the response as it is, without checking its status code.
 */
using RestSharp;
using System;
using static System.Console;

namespace PythonTestApp
{
    partial class Program
    {
        /// <summary>
        /// Posts one image as raw octet-stream bytes with Gesture fixed to "False", so the outcome
        /// does not depend on any image number.
        /// </summary>
        private static IRestResponse AnalyseSingleImage(string device, string platform, string UserGesture, byte[] img, string PythonGatesService)
        {

            var client = new RestClient(PythonGatesService);
            var request = new RestRequest(Method.POST);
            request.AddHeader("Device", device);
            request.AddHeader("platform", platform);
            request.AddHeader("GestureType", UserGesture);
            request.AddHeader("Content-Type", "application/octet-stream");
            request.AddParameter("undefined", img, ParameterType.RequestBody);
            request.AddHeader("Gesture", "False");
            IRestResponse response = client.Execute(request);
            return response;
        }

        private static IRestResponse AnalyseVerificationImage(string device, string platform, string UserGesture, string ImageNo, byte[] img, string PythonGatesService)
        {
            var client = new RestClient(PythonGatesService);

            var request = new RestRequest(Method.POST);
            request.AddHeader("Device", device);
            request.AddHeader("platform", platform);
            request.AddHeader("GestureType", UserGesture);
            request.AddHeader("Content-Type", "application/octet-stream");
            request.AddParameter("undefined", img, ParameterType.RequestBody);
            // The test is an exact string match: "3" sends "True", while "03", " 3" or null send
            // "False".
            if (ImageNo == "3") { request.AddHeader("Gesture", "True"); }
            else { request.AddHeader("Gesture", "False"); }
            IRestResponse response = client.Execute(request);
            return response;
        }

        /// <summary>
        /// Sends both images in one JSON body instead of raw bytes, which is why Content-Type here
        /// is application/json.
        /// </summary>
        private static IRestResponse AnalyseTwoImage(string device, string platform, string UserGesture, string ImageNo, string img1, string img2, string PythonGatesService)
        {
            var client = new RestClient(PythonGatesService);

            var request = new RestRequest(Method.POST);
            request.AddHeader("Device", device);
            request.AddHeader("platform", platform);
            request.AddHeader("GestureType", UserGesture);
            request.AddHeader("Content-Type", "application/json");
            // img1 and img2 are inserted verbatim, so a quote or backslash in either breaks the
            // JSON. For example, "ab" and "cd" give {"Binary1":"ab","Binary2":"cd"}.
            request.AddParameter("undefined", "{\"Binary1\":\"" + img1 + "\",\"Binary2\":\"" + img2 + "\"}", ParameterType.RequestBody);
            if (ImageNo == "3") { request.AddHeader("Gesture", "True"); }
            else { request.AddHeader("Gesture", "False"); }
            IRestResponse response = client.Execute(request);
            return response;
        }

        /// <summary>
        /// The same headers as the image calls, but sent as a GET with no body, even though the
        /// octet-stream Content-Type is still declared.
        /// </summary>
        private static IRestResponse AnalyseByGet(string device, string platform, string UserGesture, string PythonGatesService)
        {
            var client = new RestClient(PythonGatesService);
            var request = new RestRequest(Method.GET);
            request.AddHeader("Device", device);
            request.AddHeader("platform", platform);
            request.AddHeader("GestureType", UserGesture);
            request.AddHeader("Content-Type", "application/octet-stream");
            request.AddHeader("Gesture", "False");
            IRestResponse response = client.Execute(request);
            return response;
        }

        /// <summary>
        /// A POST with the image headers and an octet-stream Content-Type but no body, so the
        /// service receives only the header values.
        /// </summary>
        private static IRestResponse AnalyseWithoutImage(string device, string platform, string UserGesture, string PythonGatesService)
        {
            var client = new RestClient(PythonGatesService);
            var request = new RestRequest(Method.POST);
            request.AddHeader("Device", device);
            request.AddHeader("platform", platform);
            request.AddHeader("GestureType", UserGesture);
            request.AddHeader("Content-Type", "application/octet-stream");
            request.AddHeader("Gesture", "False");
            IRestResponse response = client.Execute(request);
            return response;
        }
    }
}
