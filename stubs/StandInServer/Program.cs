// Stand-in for the servers the libraries name and that can't be reached here. It listens on
// 127.0.0.1 only (port from the first argument, 8642 by default) and does the real work on each
// request:
//   POST /collect   the analytics collect endpoint: parses the hit's pairs, keeps and prints
//                   them, and answers as that endpoint does (200, a 1x1 GIF).
//   GET  /recorded  what was kept so far, one hit a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace StandInServer
{
    public static class Program
    {
        static readonly byte[] Pixel = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");
        static readonly List<string> Recorded = new List<string>();

        public static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{(args.Length > 0 ? args[0] : "8642")}/");
            listener.Start();
            Console.WriteLine("listening on " + listener.Prefixes.Single());
            while (true)
            {
                var context = listener.GetContext();
                try { Handle(context); }
                catch (Exception e) { Console.WriteLine(e.Message); context.Response.StatusCode = 500; }
                context.Response.Close();
            }
        }

        static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/collect")
            {
                var pairs = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
                var hit = string.Join(" ", pairs.AllKeys.Select(k => $"{k}={pairs[k]}"));
                lock (Recorded) Recorded.Add(hit);
                Console.WriteLine("collect: " + hit);
                Write(context, Pixel, "image/gif");
            }
            else if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/recorded")
            {
                lock (Recorded) Write(context, Encoding.UTF8.GetBytes(string.Join("\n", Recorded)), "text/plain; charset=utf-8");
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        static void Write(HttpListenerContext context, byte[] body, string contentType)
        {
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
