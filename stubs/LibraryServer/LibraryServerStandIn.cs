// Stand-in for the game's library server: serves the sample library in LibraryServer/Data over HTTP on 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LibraryServer
{
    /// <summary>
    /// URLs (BaseUrl ends with '/'; "{base}" in the data files becomes BaseUrl):
    /// BaseUrl + "library" [+ "?v=N"]: the update; status "ok" with _config and _info only when N
    /// equals Version, else "update" with the whole library. BaseUrl + "pages/NAME": a next page
    /// (a section's `next` is such a path, "" on the last page). BaseUrl + "img/FILE.png": the
    /// pictures (items' `color` and `bw` are full URLs).
    /// </summary>
    public sealed class LibraryServerStandIn : IDisposable
    {
        /// <summary>GameController's additionForUpdate.</summary>
        public const string UpdatePath = "library";

        private readonly HttpListener listener;
        private readonly string dataFolder;

        private LibraryServerStandIn(string dataFolder, int port)
        {
            this.dataFolder = dataFolder;
            LibraryJson = File.ReadAllText(Path.Combine(dataFolder, "library.json"));
            Version = (int)JObject.Parse(LibraryJson)["_info"]["v"];
            NextUpdateDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400;
            for (int tries = 1; ; tries++)
            {
                int chosen = port;
                if (chosen == 0)
                {
                    TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    chosen = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                }
                BaseUrl = "http://127.0.0.1:" + chosen + "/";
                // A listener that failed to start is disposed: a new one each try.
                listener = new HttpListener();
                listener.Prefixes.Add(BaseUrl);
                try
                {
                    listener.Start();
                    break;
                }
                // Another process may take the probed port before the listener binds it: probe again.
                catch (HttpListenerException) when (port == 0 && tries < 10)
                {
                }
            }
            Task.Run(Serve);
        }

        /// <summary>The data files copied next to the program.</summary>
        public static string DefaultDataFolder => Path.Combine(AppContext.BaseDirectory, "LibraryServer", "Data");

        /// <summary>GameController's urlServer.</summary>
        public string BaseUrl { get; }
        /// <summary>The served library version (from library.json at start); set it to publish a new one.</summary>
        public int Version { get; set; }
        /// <summary>_info.next_update_date served, in Unix seconds (a day after start).</summary>
        public long NextUpdateDate { get; set; }
        /// <summary>The whole library as served (library.json at start).</summary>
        public string LibraryJson { get; set; }
        /// <summary>Path and query of every request, in order.</summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        /// <summary>Serves on the given port, or on a free one chosen now when it is 0.</summary>
        public static LibraryServerStandIn Start(string dataFolder = null, int port = 0) => new LibraryServerStandIn(dataFolder ?? DefaultDataFolder, port);
        public int Port => new Uri(BaseUrl).Port;

        /// <summary>Server down: requests are refused from now on.</summary>
        public void Stop()
        {
            if (listener.IsListening)
                listener.Close();
        }

        public void Dispose() => Stop();

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("LibraryServerStandIn: " + e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            Requests.Enqueue(context.Request.Url.PathAndQuery);
            string path = context.Request.Url.AbsolutePath.Trim('/'), file = Path.Combine(dataFolder, path);
            byte[] body = null;
            context.Response.ContentType = "application/json";
            if (path == UpdatePath)
                body = Encoding.UTF8.GetBytes(UpdateAnswer(context.Request.QueryString["v"]));
            else if (path.StartsWith("pages/") && File.Exists(file + ".json"))
                body = Encoding.UTF8.GetBytes(File.ReadAllText(file + ".json").Replace("{base}", BaseUrl));
            else if (path.StartsWith("img/") && File.Exists(file))
            {
                body = File.ReadAllBytes(file);
                context.Response.ContentType = "image/png";
            }
            context.Response.StatusCode = body == null ? 404 : 200;
            if (body != null)
            {
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            context.Response.Close();
        }

        private string UpdateAnswer(string version)
        {
            JObject library = JObject.Parse(LibraryJson.Replace("{base}", BaseUrl));
            bool current = version == Version.ToString();
            library["_info"]["v"] = Version;
            library["_info"]["status"] = current ? "ok" : "update";
            library["_info"]["next_update_date"] = NextUpdateDate;
            if (current)
                library["sections"] = new JArray();
            return library.ToString(Formatting.None);
        }
    }
}
