// Stand-in for the servers the libraries name and that can't be reached here. It listens on
// 127.0.0.1 only (port from the first argument, 8642 by default) and does the real work on each
// request:
//   POST /collect   the analytics collect endpoint: parses the hit's pairs, keeps and prints
//                   them, and answers as that endpoint does (200, a 1x1 GIF).
//   GET  /api/v1.0/EnvironmentEvents/config
//                   the telemetry config: the text of the config file given as the second argument
//                   (telemetry-config.json beside this file is one), 404 without one.
//   POST /api/v1.0/EnvironmentEvents
//                   the telemetry receiver: keeps and prints the JSON it is sent, answers 200.
//   POST /reports.php
//                   the crash-report endpoint: keeps and prints the report, answers 200.
//   GET  /recorded  what was kept so far, one hit a line.
// The sign-in and video upload routes are in GoogleRoutes.cs, the payment routes in PaymentRoutes.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace StandInServer
{
    public static partial class Program
    {
        static readonly byte[] Pixel = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");

        public static readonly List<string> Recorded = new List<string>();
        static string _configFile;

        public static void Main(string[] args)
        {
            var listener = Start(args.Length > 0 ? int.Parse(args[0]) : 8642, args.Length > 1 ? args[1] : null);
            Console.WriteLine("listening on " + listener.Prefixes.Single());
            Thread.Sleep(Timeout.Infinite);
        }

        // Listens on 127.0.0.1:port and serves each request on a thread of its own.
        public static HttpListener Start(int port, string configFile)
        {
            _configFile = configFile;
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try { Handle(context); }
                        catch (Exception e) { Console.WriteLine(e.Message); context.Response.StatusCode = 500; }
                        try { context.Response.Close(); } catch (Exception) { }
                    });
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Keep(string hit)
        {
            lock (Recorded) Recorded.Add(hit);
            Console.WriteLine(hit);
        }

        static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/collect")
            {
                var pairs = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
                var hit = string.Join(" ", pairs.AllKeys.Select(k => $"{k}={pairs[k]}"));
                Keep("collect: " + hit);
                Write(context, Pixel, "image/gif");
            }
            else if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/api/v1.0/EnvironmentEvents/config")
            {
                if (_configFile == null)
                    context.Response.StatusCode = 404;
                else
                    Write(context, File.ReadAllBytes(_configFile), "application/json");
            }
            else if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/api/v1.0/EnvironmentEvents")
            {
                Keep("telemetry: " + new StreamReader(request.InputStream).ReadToEnd());
            }
            else if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/reports.php")
            {
                Keep("crash: " + new StreamReader(request.InputStream).ReadToEnd());
            }
            else if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/recorded")
            {
                lock (Recorded) Write(context, Encoding.UTF8.GetBytes(string.Join("\n", Recorded)), "text/plain; charset=utf-8");
            }
            else if (!HandleGoogle(context) && !HandlePayments(context))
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
