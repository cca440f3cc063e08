// Stand-in for Unity's engine (UnityEngine.Networking): UnityWebRequest and the multipart form sections.
// HTTP is real (HttpClient); the answer comes back on the frame loop, at the start of a frame.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string contentType { get; }
    }

    /// <summary>A plain form field of a multipart/form-data body.</summary>
    public class MultipartFormDataSection : IMultipartFormSection
    {
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string contentType { get; }

        public MultipartFormDataSection(string name, string data) : this(name, Encoding.UTF8.GetBytes(data), "text/plain; charset=utf-8") { }

        public MultipartFormDataSection(string name, byte[] data, string contentType = null)
        {
            sectionName = name;
            sectionData = data;
            this.contentType = contentType;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        private static readonly HttpClient _client = new HttpClient();
        private static int _world;
        private readonly Func<HttpRequestMessage> _message;
        private readonly CancellationTokenSource _abort = new CancellationTokenSource();

        static UnityWebRequest() => Engine.OnReset += () => _world++;

        /// <summary>The message is built when the request is sent, on the caller's thread.</summary>
        internal UnityWebRequest(Func<HttpRequestMessage> message) => _message = message;

        public Result result { get; private set; }
        public string error { get; private set; }
        internal long responseCode { get; private set; }
        internal byte[] data { get; private set; }
        internal string text => data == null ? "" : Encoding.UTF8.GetString(data);

        public AsyncOperation SendWebRequest()
        {
            var op = new AsyncOperation();
            Send(op.Complete);
            return op;
        }

        /// <summary>Sends the request; done runs on the frame loop once the answer (or the failure) is in.</summary>
        internal async void Send(Action done)
        {
            var world = _world;
            Engine.BeginExternal();
            long code = 0;
            byte[] body = null;
            string failure = null;
            try
            {
                using var message = _message();
                using var response = await _client.SendAsync(message, _abort.Token).ConfigureAwait(false);
                code = (long) response.StatusCode;
                body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) failure = $"HTTP/1.1 {code} {response.ReasonPhrase}";
            }
            catch (Exception e)
            {
                code = 0;
                failure = e.Message;
            }
            Engine.Post(() =>
            {
                // An answer to a request made before Engine.Reset belongs to a world that is gone (and uncounted).
                if (world != _world) return;
                Engine.EndExternal();
                responseCode = code;
                data = body;
                error = failure;
                result = failure == null ? Result.Success : code == 0 ? Result.ConnectionError : Result.ProtocolError;
                done();
            });
        }

        public void Dispose() => _abort.Cancel();
    }
}
