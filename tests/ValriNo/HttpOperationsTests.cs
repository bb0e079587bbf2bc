/*
 * Tests HTTPOperations against a LocalServer whose Handle method answers by path. The paths serve
 * a plain page, a gzip-compressed page and a windows-1251 page, a cookie echo that also sets a
 * cookie, a 302 redirect and a form echo. xUnit builds the class once per test, so every test gets
 * a fresh server and default GlobalSettings. Dispose stops the server and resets the settings,
 * which the proxy test changes. The cookie test uses the shared HttpGen cookie jar and clears it
 * first.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GlobalSettings;
using Tests.Helpers;
using ValriNo;
using Xunit;

namespace Tests.ValriNo
{
    public class HttpOperationsTests : IDisposable
    {
        readonly LocalServer _server;

        public HttpOperationsTests()
        {
            GlobalSettings.GlobalSettings.Init(new GlobalInfo());
            _server = new LocalServer(Handle);
        }

        static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            switch (request.Url.AbsolutePath)
            {
                case "/plain":
                    LocalServer.Write(context, "plain page");
                    break;
                case "/gzip":
                    // The body is compressed into memory, and the gzip stream is disposed before
                    // ToArray so its trailer is written.
                    var packed = new MemoryStream();
                    using (var gzip = new GZipStream(packed, CompressionMode.Compress))
                        gzip.Write(Encoding.UTF8.GetBytes("packed page"), 0, 11);
                    context.Response.AddHeader("Content-Encoding", "gzip");
                    LocalServer.Write(context, packed.ToArray(), "text/html");
                    break;
                case "/cp1251":
                    // The charset in Content-Type is the only hint the client has for decoding
                    // these non-UTF-8 bytes.
                    LocalServer.Write(context, Encoding.GetEncoding(1251).GetBytes("Привет"), "text/html; charset=windows-1251");
                    break;
                case "/cookies":
                    // Sets a cookie and echoes whatever Cookie header arrived, so each reply shows
                    // what the client sent on that request.
                    context.Response.AppendHeader("Set-Cookie", "sid=fresh; path=/");
                    LocalServer.Write(context, "sent:" + request.Headers["Cookie"]);
                    break;
                case "/moved":
                    context.Response.StatusCode = 302;
                    // The Location is relative; the redirect test expects it back exactly as sent.
                    context.Response.RedirectLocation = "/plain";
                    break;
                case "/form":
                    // Echoes the method and the raw body, so the test sees both the verb and the
                    // form data.
                    LocalServer.Write(context, request.HttpMethod + ":" + new StreamReader(request.InputStream).ReadToEnd());
                    break;
            }
        }

        public void Dispose()
        {
            _server.Dispose();
            // Restores default settings, because the proxy test installs a proxy that must not
            // leak into later tests.
            GlobalSettings.GlobalSettings.Init(new GlobalInfo());
        }

        [Fact]
        public void RequestSource_reads_plain_gzip_and_charset_pages()
        {
            Assert.Equal("plain page", HTTPOperations.Instance.RequestSource(_server.Url + "plain"));
            Assert.Equal("packed page", HTTPOperations.Instance.RequestSource(_server.Url + "gzip"));
            Assert.Equal("Привет", HTTPOperations.Instance.RequestSource(_server.Url + "cp1251"));
        }

        [Fact]
        public void Requests_carry_the_cookie_jar_and_RequestSourceWithCookies_returns_the_new_cookies()
        {
            // With an empty jar the first request sends no cookie; the second sends sid=fresh,
            // stored from the first reply's Set-Cookie.
            HttpGen.Instance().ClearCookie();
            Assert.Equal("sent:", HTTPOperations.Instance.RequestSource(_server.Url + "cookies"));
            Assert.Equal("sent:sid=fresh", HTTPOperations.Instance.RequestSource(_server.Url + "cookies"));

            var collection = new CookieCollection { new Cookie("user", "ann", "/", "127.0.0.1") };
            // Only the passed collection is sent, not the jar's sid. Afterwards the collection
            // holds both its original cookie and the one the server set.
            Assert.Equal("sent:user=ann", HTTPOperations.Instance.RequestSourceWithCookies(_server.Url + "cookies", ref collection));
            Assert.Equal("fresh", collection["sid"].Value);
            Assert.Equal("ann", collection["user"].Value);
        }

        [Fact]
        public void Redirect_gives_the_location_or_not_redirected()
        {
            string target = null;
            // Redirect reports the Location value unresolved; for a page that does not redirect,
            // it writes the text "not redirected" instead.
            HTTPOperations.Redirect(_server.Url + "moved", ref target);
            Assert.Equal("/plain", target);
            HTTPOperations.Redirect(_server.Url + "plain", ref target);
            Assert.Equal("not redirected", target);
        }

        [Fact]
        public void SendFormRequestWithCookies_posts_the_form_and_GetBytesFromUrl_reads_the_start()
        {
            string page = null;
            HTTPOperations.SendFormRequestWithCookies(_server.Url + "form", ref page, _server.Url, "a=1&b=2", true);
            Assert.Equal("POST:a=1&b=2", page);
            // With a null form and false, the request is still a POST, only with an empty body.
            HTTPOperations.SendFormRequestWithCookies(_server.Url + "form", ref page, _server.Url, null, false);
            Assert.Equal("POST:", page);

            // GetBytesFromUrl returns characters; asking for 5 gives the start of "plain page".
            Assert.Equal("plain", new string(HTTPOperations.GetBytesFromUrl(_server.Url + "plain", 5)));
        }

        [Fact]
        public void A_proxy_set_in_GlobalInfo_is_used()
        {
            // Port 0 lets the OS pick a free port. The task accepts one connection, reads only the
            // request line and sends a fixed reply.
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            var seen = Task.Run(() =>
            {
                using (var client = proxy.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var line = new StreamReader(stream).ReadLine();
                    // Content-Length 7 matches the length of "proxied".
                    var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 7\r\nConnection: close\r\n\r\nproxied");
                    stream.Write(answer, 0, answer.Length);
                    return line;
                }
            });
            // The proxy URL is built from the port the listener actually got.
            GlobalSettings.GlobalSettings.Init(new GlobalInfo { m_proxy = "http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port });

            Assert.Equal("proxied", HTTPOperations.Instance.RequestSource("http://far.example/page"));
            // A request through an HTTP proxy carries the absolute URI in its request line, which
            // shows the call went through the proxy rather than to far.example.
            Assert.StartsWith("GET http://far.example/page", seen.Result);
            proxy.Stop();
        }
    }
}
