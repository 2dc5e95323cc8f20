// Stand-in for Unity's web requests (UnityEngine.Networking): real HTTP through HttpClient. The
// request completes inside SendWebRequest (bounded wait), so no frame begins while it is in flight
// and runs repeat exactly.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler { internal byte[] data; }
    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request times out after 10 seconds and then reports a network error. In Unity,
        /// UnityWebRequest.timeout defaults to 0, which means no timeout.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public string url;
        public string method = "GET";
        public UploadHandler uploadHandler;
        /// <summary>
        /// The handler is always created here, whereas Unity's UnityWebRequest(url) constructor
        /// attaches no DownloadHandler; in Unity only Get attaches one.
        /// </summary>
        public DownloadHandler downloadHandler = new DownloadHandler();
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public string error { get; private set; }

        public UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string url) => new UnityWebRequest(url);
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(method), url);
                string contentType = null;
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                if (uploadHandler != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data);
                    if (contentType != null) request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using HttpResponseMessage response = client.Send(request);
                responseCode = (long)response.StatusCode;
                downloadHandler.text = Encoding.UTF8.GetString(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
                if (isHttpError) error = "HTTP/1.1 " + responseCode;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is HttpRequestException && e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        /// <summary>Releases the request's handlers, as the engine frees their buffers.</summary>
        public void Dispose()
        {
            uploadHandler = null;
            downloadHandler = null;
        }

    }
}
