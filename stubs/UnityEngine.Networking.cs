// Stand-in for UnityWebRequest: real HTTP through HttpClient; UnityWebRequest.Redirect sends a
// URL prefix elsewhere (the player points the game-log address at its local stand-in server).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    /// <summary>
    /// Done when the request has ended, so a coroutine can yield on it. The frame that asks waits
    /// for the answer (at most the client's timeout), so a run doesn't depend on the network's speed.
    /// </summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            this.request = request;
        }

        public override bool isDone => request.WaitDone();
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>Player hook: URL prefix → replacement, applied when a request is sent.</summary>
        public static Dictionary<string, string> Redirect = new Dictionary<string, string>();

        readonly string url, method, body, contentType;
        Task task;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => task != null && task.IsCompleted;

        UnityWebRequest(string url, string method, string body = null, string contentType = null)
        {
            this.url = url;
            this.method = method;
            this.body = body;
            this.contentType = contentType;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        /// <summary>Sends postData as it is (UTF-8) with the given content type.</summary>
        public static UnityWebRequest Post(string uri, string postData, string contentType = "application/x-www-form-urlencoded") =>
            new UnityWebRequest(uri, "POST", postData, contentType);

        public static UnityWebRequest Put(string uri, string bodyData) => new UnityWebRequest(uri, "PUT", bodyData, "application/octet-stream");

        internal bool WaitDone()
        {
            if (task != null) Task.WaitAny(task);
            return isDone;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (task == null)
                task = Send(Redirected(url));
            return new UnityWebRequestAsyncOperation(this);
        }

        static string Redirected(string address)
        {
            foreach (var kv in Redirect)
                if (address.StartsWith(kv.Key, StringComparison.Ordinal))
                    return kv.Value + address.Substring(kv.Key.Length);
            return address;
        }

        async Task Send(string address)
        {
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), address);
                if (body != null)
                    message.Content = new StringContent(body, Encoding.UTF8, contentType);
                using var response = await client.SendAsync(message).ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                downloadHandler.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (responseCode >= 400)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException || e is InvalidOperationException)
            {
                isNetworkError = true;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        public void Dispose()
        {
        }
    }
}
