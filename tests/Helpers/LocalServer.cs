/*
 * Serves HTTP on a loopback port for tests. The constructor picks a free port, starts an
 * HttpListener on it and starts a background thread that accepts requests. Each request goes to
 * the thread pool, where the handler runs and the response is closed afterwards, even if the
 * handler throws. The Write helpers fill a response body for handlers that answer. Dispose closes
 * the listener, which ends the accept loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests.Helpers
{
    // An HttpListener on 127.0.0.1 that answers each request with the handler given.
    public sealed class LocalServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();

        public LocalServer(Action<HttpListenerContext> handle)
        {
            Url = $"http://127.0.0.1:{FreePort()}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once the listener is closed, and returning then ends the
                    // thread.
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        // Handler exceptions are swallowed and the response is still closed, so
                        // the client gets a reply.
                        try { handle(context); }
                        catch (Exception) { }
                        finally { try { context.Response.Close(); } catch (Exception) { } }
                    });
                }
            }) { IsBackground = true }.Start();
        }

        public string Url { get; }

        public static int FreePort()
        {
            // Binding port 0 lets the OS choose a free port, which is read back and released for
            // the caller to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static void Write(HttpListenerContext context, string text, string contentType = "text/html; charset=utf-8")
            => Write(context, Encoding.UTF8.GetBytes(text), contentType);

        public static void Write(HttpListenerContext context, byte[] body, string contentType = "application/octet-stream")
        {
            context.Response.ContentType = contentType;
            // The length is set before writing, so the body goes out with a fixed Content-Length.
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose() => _listener.Close();
    }
}
