// Stand-in: a local HTTP server on 127.0.0.1 that answers for the Morpher and OpenAI web services,
// so that the program's service clients run against this machine. Each service adds its routes in
// its own file (partial methods of Routes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace LocalServices
{
    internal static partial class Routes
    {
        /// <summary>Adds the Morpher routes (path prefix -> handler).</summary>
        static partial void AddMorpher(Dictionary<string, Action<HttpListenerContext>> routes);

        /// <summary>Adds the OpenAI routes (path prefix -> handler).</summary>
        static partial void AddOpenAi(Dictionary<string, Action<HttpListenerContext>> routes);

        public static Dictionary<string, Action<HttpListenerContext>> All()
        {
            var routes = new Dictionary<string, Action<HttpListenerContext>>(StringComparer.OrdinalIgnoreCase);
            AddMorpher(routes);
            AddOpenAi(routes);
            return routes;
        }

        /// <summary>Writes a text answer with the given status and content type.</summary>
        public static void Reply(HttpListenerContext context, int status, string body, string contentType = "application/json")
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>Reads the request body as UTF-8 text.</summary>
        public static string ReadBody(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }

    internal static class Program
    {
        /// <summary>Serves until killed. Argument: the port (default 5178).</summary>
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5178;
            var routes = Routes.All();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"Local services on http://127.0.0.1:{port}/");
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    string path = context.Request.Url.AbsolutePath;
                    Action<HttpListenerContext> handler = null;
                    int matched = -1;
                    foreach (var route in routes)
                        if (path.StartsWith(route.Key, StringComparison.OrdinalIgnoreCase) && route.Key.Length > matched)
                        {
                            handler = route.Value;
                            matched = route.Key.Length;
                        }
                    if (handler == null)
                        Routes.Reply(context, 404, "{\"error\":\"not found\"}");
                    else
                        handler(context);
                }
                catch (Exception ex)
                {
                    try { Routes.Reply(context, 500, "{\"error\":\"" + ex.Message.Replace("\"", "'") + "\"}"); } catch { }
                }
            }
        }
    }
}
