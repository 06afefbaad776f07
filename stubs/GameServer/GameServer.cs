// Plain stand-in for the game's own back end (registration, firebase token, server time), served over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
    public sealed class GameServer : IDisposable
    {
        readonly HttpListener listener;
        readonly object gate = new object();
        readonly Dictionary<string, IReadOnlyDictionary<string, string>> devices = new Dictionary<string, IReadOnlyDictionary<string, string>>();
        readonly Dictionary<string, string> firebaseIds = new Dictionary<string, string>();

        public string Url { get; }

        // The server's clock (UTC); tests may fix it.
        public Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;

        // Token -> the registration's form fields.
        public IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>> Devices
        {
            get
            {
                lock (gate)
                {
                    return new Dictionary<string, IReadOnlyDictionary<string, string>>(devices);
                }
            }
        }

        // Token -> the last firebase id sent for it.
        public IReadOnlyDictionary<string, string> FirebaseIds
        {
            get
            {
                lock (gate)
                {
                    return new Dictionary<string, string>(firebaseIds);
                }
            }
        }

        GameServer(HttpListener listener, string url)
        {
            this.listener = listener;
            Url = url;
        }

        public static GameServer Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string url = "http://127.0.0.1:" + port;
                var listener = new HttpListener();
                listener.Prefixes.Add(url + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (attempt < 5)
                {
                    listener.Close();
                    continue;
                }
                var server = new GameServer(listener, url);
                Task.Run(server.Loop);
                return server;
            }
        }

        public void Dispose()
        {
            try
            {
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        async Task Loop()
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
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int status;
            string body, type = "application/json";
            try
            {
                status = Route(request, out body, ref type);
            }
            catch (Exception e)
            {
                status = 500;
                body = Json(new { message = e.Message });
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = type + "; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }

        int Route(HttpListenerRequest request, out string body, ref string type)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string method = request.HttpMethod;
            if (path.EndsWith("/registration", StringComparison.Ordinal))
            {
                if (method != "POST")
                {
                    return MethodNotAllowed(out body);
                }
                NameValueCollection form = ReadForm(request);
                var fields = new Dictionary<string, string>();
                foreach (string key in form.AllKeys)
                {
                    if (key != null)
                    {
                        fields[key] = form[key];
                    }
                }
                string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
                lock (gate)
                {
                    devices[token] = fields;
                }
                body = Json(new { data = new { token } });
                return 200;
            }
            if (path.EndsWith("/firebasetoken", StringComparison.Ordinal))
            {
                if (method != "PATCH")
                {
                    return MethodNotAllowed(out body);
                }
                string token = (request.Headers["Authorization"] ?? "").Trim();
                if (token.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                {
                    token = token.Substring(7).Trim();
                }
                lock (gate)
                {
                    if (!devices.ContainsKey(token))
                    {
                        body = Json(new { message = "Unauthenticated." });
                        return 401;
                    }
                }
                string firebaseId = ReadForm(request)["firebase_id"] ?? "";
                lock (gate)
                {
                    firebaseIds[token] = firebaseId;
                }
                body = Json(new { data = new { message = "firebase token updated" } });
                return 200;
            }
            if (path.EndsWith("/time", StringComparison.Ordinal) || path.EndsWith("data.php", StringComparison.Ordinal))
            {
                if (method != "GET")
                {
                    return MethodNotAllowed(out body);
                }
                // "yyyy-MM-dd/HH:mm:ss": year-month-day/hours:minutes:seconds, as BatServer and TimeFetcher split it.
                DateTime now = Clock();
                if (now.Kind == DateTimeKind.Local)
                {
                    now = now.ToUniversalTime();
                }
                string time = now.ToString("yyyy-MM-dd/HH:mm:ss", CultureInfo.InvariantCulture);
                if (path.EndsWith("data.php", StringComparison.Ordinal))
                {
                    type = "text/plain";
                    body = time;
                }
                else
                {
                    body = Json(new { data = time });
                }
                return 200;
            }
            body = Json(new { message = "Not Found" });
            return 404;
        }

        static int MethodNotAllowed(out string body)
        {
            body = Json(new { message = "Method Not Allowed" });
            return 405;
        }

        // Form-urlencoded body.
        static NameValueCollection ReadForm(HttpListenerRequest request)
        {
            using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
            return HttpUtility.ParseQueryString(reader.ReadToEnd());
        }

        static string Json(object value) => JsonSerializer.Serialize(value);
    }
}
