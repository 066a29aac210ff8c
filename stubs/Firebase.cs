// Stand-in for the game-log server, a Firebase-style REST store of Logs.json: a small HTTP server on
// 127.0.0.1 that keeps the posted records in memory for as long as it runs.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase
{
    /// <summary>
    /// POST /Logs.json stores the body under a new key and answers {"name":key}; GET /Logs.json
    /// answers the records as an object of key to record (null when there are none), and with
    /// orderBy="Field"&amp;equalTo=value only the records whose field equals the value.
    /// </summary>
    public sealed class LogServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly JObject records = new JObject();
        int count;

        /// <summary>The server's address on a free port, ending in '/'.</summary>
        public string Url { get; }

        public LogServer()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                var (status, answer) = Answer(context.Request);
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
        }

        (int, string) Answer(HttpListenerRequest request)
        {
            if (request.Url.AbsolutePath != "/Logs.json") return (404, "{\"error\":\"Not found\"}");
            try
            {
                if (request.HttpMethod == "POST")
                {
                    using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
                    var record = JToken.Parse(reader.ReadToEnd());
                    var key = "-Log" + (++count).ToString("D8");
                    records[key] = record;
                    return (200, new JObject { ["name"] = key }.ToString(Formatting.None));
                }
                if (request.HttpMethod != "GET") return (405, "{\"error\":\"Method not allowed\"}");
                var orderBy = request.QueryString["orderBy"];
                if (orderBy == null) return (200, records.Count == 0 ? "null" : records.ToString(Formatting.None));
                var field = JToken.Parse(orderBy).ToString();
                var equalTo = request.QueryString["equalTo"];
                var value = equalTo == null ? null : JToken.Parse(equalTo);
                var found = records.Properties().Where(r => value == null || JToken.DeepEquals((r.Value as JObject)?[field], value));
                return (200, new JObject(found).ToString(Formatting.None));
            }
            catch (JsonReaderException e)
            {
                return (400, new JObject { ["error"] = e.Message }.ToString(Formatting.None));
            }
        }

        public void Dispose() => listener.Close();
    }
}
