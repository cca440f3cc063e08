// Stand-in for Proyecto26 RestClient (a Unity REST client built on UnityWebRequest): RestClient.Request,
// RequestHelper, ResponseHelper, RequestException. A 2xx status resolves the promise; any other status, or no
// answer at all, rejects it with a RequestException. Handlers run on the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using RSG;
using UnityEngine.Networking;

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri { get; set; }
        /// <summary>The HTTP verb; GET when not set.</summary>
        public string Method { get; set; }
        public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        /// <summary>Sent as multipart/form-data.</summary>
        public List<IMultipartFormSection> FormSections { get; set; }
        /// <summary>Sent as application/x-www-form-urlencoded.</summary>
        public Dictionary<string, string> SimpleForm { get; set; }
        /// <summary>Sent as application/json.</summary>
        public string BodyString { get; set; }
    }

    public class ResponseHelper
    {
        public long StatusCode { get; }
        public string Text { get; }

        internal ResponseHelper(long statusCode, string text)
        {
            StatusCode = statusCode;
            Text = text;
        }
    }

    public class RequestException : Exception
    {
        public bool IsHttpError { get; }
        public bool IsNetworkError { get; }
        /// <summary>The HTTP status; 0 when no answer came.</summary>
        public long StatusCode { get; }
        /// <summary>The body of the error answer; empty when no answer came.</summary>
        public string Response { get; }

        internal RequestException(string message, long statusCode, string response) : base(message)
        {
            StatusCode = statusCode;
            IsHttpError = statusCode != 0;
            IsNetworkError = statusCode == 0;
            Response = response;
        }
    }

    public static class RestClient
    {
        public static Promise<ResponseHelper> Request(RequestHelper options)
        {
            var promise = new Promise<ResponseHelper>();
            var request = new UnityWebRequest(() => Message(options));
            request.Send(() =>
            {
                promise.ReportProgress(1f);
                if (request.result == UnityWebRequest.Result.Success) promise.Resolve(new ResponseHelper(request.responseCode, request.text));
                else promise.Reject(new RequestException(request.error, request.responseCode, request.text));
            });
            return promise;
        }

        private static HttpRequestMessage Message(RequestHelper options)
        {
            var message = new HttpRequestMessage(new HttpMethod(options.Method ?? "GET"), options.Uri);
            if (options.FormSections?.Count > 0)
            {
                var form = new MultipartFormDataContent();
                foreach (var section in options.FormSections)
                {
                    var part = new ByteArrayContent(section.sectionData ?? new byte[0]);
                    if (section.contentType != null) part.Headers.ContentType = MediaTypeHeaderValue.Parse(section.contentType);
                    form.Add(part, section.sectionName);
                }
                message.Content = form;
            }
            else if (options.SimpleForm?.Count > 0) message.Content = new FormUrlEncodedContent(options.SimpleForm);
            else if (options.BodyString != null) message.Content = new StringContent(options.BodyString, Encoding.UTF8, "application/json");
            foreach (var header in options.Headers)
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
            return message;
        }
    }
}
