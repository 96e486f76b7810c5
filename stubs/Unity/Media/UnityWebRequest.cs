// Stand-in for Unity's UnityWebRequest (GET over HttpClient), DownloadHandler and UnityWebRequestAsyncOperation.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes;

        public byte[] data { get { return bytes; } }
        public string text { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }
    }

    /// <summary>
    /// Done once the response has arrived. The first poll waits for it, so an answer is always
    /// there on the frame after the request was sent (the host's frames are simulated time).
    /// </summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest webRequest;

        public override bool isDone
        {
            get
            {
                if (!base.isDone)
                {
                    webRequest.Finish();
                    Complete();
                }
                return true;
            }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        /// <summary>
        /// Every request gives up after 30 seconds, unlike Unity, whose timeout is 0 by default,
        /// meaning none.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(30) };

        private Task<HttpResponseMessage> sending;
        private bool done;

        private readonly string url;

        public DownloadHandler downloadHandler { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandler() };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                sending = client.GetAsync(url);
            }
            catch (Exception e)
            {
                sending = Task.FromException<HttpResponseMessage>(e);
            }
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        /// <summary>Waits for the response and fills result, error and the handler.</summary>
        internal void Finish()
        {
            if (done || sending == null)
            {
                return;
            }
            try
            {
                var response = sending.GetAwaiter().GetResult();
                var body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (downloadHandler != null)
                {
                    downloadHandler.bytes = body;
                }
                if (response.IsSuccessStatusCode)
                {
                    result = Result.Success;
                }
                else
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            done = true;
        }

        /// <summary>
        /// The body is empty, so nothing is freed, unlike Unity, where Dispose releases the
        /// request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
