// Stand-in for the web services the app calls: one small HTTP server on 127.0.0.1 answering the content list
// and its media (content.example, media.example), Cloud Vision's images:annotate (vision.googleapis.com) and
// YouTube's get_video_info (www.youtube.com), from the files in its data folder. The app reaches it through
// the host-map setting, e.g. APP_HOST_MAP=content.example,media.example,vision.googleapis.com,www.youtube.com=http://127.0.0.1:5080
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    public class WebServicesServer : IDisposable
    {
        private readonly string _dataPath;
        private HttpListener _listener;

        /// <summary>Receives one line per answered request ("GET /path 200"); null for none.</summary>
        public Action<string> Log;

        /// <summary>Serves from dataPath, by default the data folder next to this assembly.</summary>
        public WebServicesServer(string dataPath = null)
        {
            _dataPath = Path.GetFullPath(string.IsNullOrEmpty(dataPath)
                ? Path.Combine(Path.GetDirectoryName(typeof(WebServicesServer).Assembly.Location), "data")
                : dataPath);
        }

        public int Port { get; private set; }

        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        /// <summary>Starts listening on 127.0.0.1:port; port 0 picks a free loopback port.</summary>
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            _listener = new HttpListener();
            // Plain HTTP on loopback only, while the services it answers for are reached over
            // HTTPS.
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            Port = port;
            HttpListener listener = _listener;
            new Thread(() => Listen(listener)) { IsBackground = true, Name = "WebServices" }.Start();
        }

        public void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Listen(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed by Stop
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            Reply reply;
            try
            {
                // Routes by method and path only and ignores the Host header, so every mapped host
                // answers every route, unlike the separate real hosts.
                if (request.HttpMethod == "GET" && path == "/api/entry/list")
                {
                    reply = ContentList.Answer(_dataPath, request.QueryString["filters"]);
                }
                else if (request.HttpMethod == "POST" && path == "/v1/images:annotate")
                {
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        // No API key or credentials are checked here, whereas Cloud Vision refuses
                        // requests that lack them.
                        reply = Vision.Annotate(reader.ReadToEnd());
                    }
                }
                else if (request.HttpMethod == "GET" && path == "/get_video_info")
                {
                    reply = YouTubeInfo.Answer(_dataPath, request.QueryString["video_id"]);
                }
                else
                {
                    reply = request.HttpMethod == "GET" ? StaticFile(path) : Reply.Text(404, "Not found");
                }
            }
            catch (Exception e)
            {
                reply = Reply.Text(500, e.Message);
            }
            if (Log != null)
            {
                Log(request.HttpMethod + " " + request.Url.PathAndQuery + " " + reply.Status);
            }
            try
            {
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.Type;
                context.Response.ContentLength64 = reply.Body.Length;
                context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        /// <summary>Files under data/thumbs and data/media; anything else is 404.</summary>
        private Reply StaticFile(string urlPath)
        {
            string relative = Uri.UnescapeDataString(urlPath).TrimStart('/');
            string file = Path.GetFullPath(Path.Combine(_dataPath, relative));
            bool inside = file.StartsWith(Path.Combine(_dataPath, "thumbs") + Path.DirectorySeparatorChar)
                || file.StartsWith(Path.Combine(_dataPath, "media") + Path.DirectorySeparatorChar);
            if (!inside || !File.Exists(file))
            {
                return Reply.Text(404, "Not found");
            }
            string type;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": type = "image/png"; break;
                case ".jpg": type = "image/jpeg"; break;
                case ".mp4": type = "video/mp4"; break;
                case ".html": type = "text/html; charset=utf-8"; break;
                default: type = "application/octet-stream"; break;
            }
            return new Reply(200, type, File.ReadAllBytes(file));
        }
    }

    internal sealed class Reply
    {
        public readonly int Status;
        public readonly string Type;
        public readonly byte[] Body;

        public Reply(int status, string type, byte[] body)
        {
            Status = status;
            Type = type;
            Body = body;
        }

        public static Reply Json(int status, JToken json)
        {
            return new Reply(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.ToString()));
        }

        public static Reply Text(int status, string text, string type = "text/plain; charset=utf-8")
        {
            return new Reply(status, type, Encoding.UTF8.GetBytes(text));
        }
    }
}
