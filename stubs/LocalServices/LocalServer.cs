// Not part of any outside library: the local replacement of the web services the code calls. A
// small HTTP server on a free loopback port that answers each method and path as it is told
// (404 otherwise) and keeps every request it gets. A test starts it on a free port and points
// ServiceAddress.Local at its Url; the host starts it at ServiceAddress.Local when that address is
// on this machine and free (TryStart).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LocalServices
{
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, (int status, string body)> answers = new Dictionary<string, (int, string)>();
        private readonly List<Request> requests = new List<Request>();

        public LocalServer() : this(FreeLoopbackUrl())
        {
        }

        private LocalServer(string url)
        {
            Url = url;
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The server at the url's address; null when that is not on this machine or is taken.</summary>
        public static LocalServer TryStart(string url)
        {
            var uri = new Uri(url);
            if (!uri.IsLoopback)
            {
                return null;
            }
            try
            {
                return new LocalServer(uri.GetLeftPart(UriPartial.Authority) + "/");
            }
            catch (Exception e) when (e is HttpListenerException or SocketException)
            {
                return null;
            }
        }

        private static string FreeLoopbackUrl()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        public string Url { get; }

        /// <summary>Told of each request as it comes in (on the server's thread).</summary>
        public event Action<Request> Received;

        /// <summary>The requests received so far, in order.</summary>
        public List<Request> Requests
        {
            get
            {
                lock (requests)
                {
                    return new List<Request>(requests);
                }
            }
        }

        public void Answer(string method, string path, int status, string body)
        {
            lock (answers)
            {
                answers[method + " " + path] = (status, body);
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException or ObjectDisposedException or InvalidOperationException)
                {
                    return;
                }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var request = new Request(context.Request.HttpMethod, context.Request.Url.PathAndQuery, context.Request.Headers["Authorization"], context.Request.ContentType, body);
                (int status, string body) answer;
                lock (answers)
                {
                    if (!answers.TryGetValue(request.Method + " " + context.Request.Url.AbsolutePath, out answer))
                    {
                        answer = (404, "Not Found");
                    }
                }
                lock (requests)
                {
                    requests.Add(request);
                }
                Received?.Invoke(request);
                byte[] bytes = Encoding.UTF8.GetBytes(answer.body);
                context.Response.StatusCode = answer.status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public sealed record Request(string Method, string Path, string Authorization, string ContentType, string Body);
    }
}
