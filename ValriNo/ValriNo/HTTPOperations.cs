/*
 * Fetches web resources through requests and responses obtained from GlobalSettings.HttpGen,
 * returning page text, redirect targets, form-post results or the first characters of a body.
 * RequestSource and RequestSourceWithCookies both go through GetHtmlDocument. It applies either
 * the caller's headers or a default browser-like set, then reads the body through GetRespStream,
 * which unwraps gzip or deflate, and GetEncoding, which takes the charset from Content-Type or
 * falls back to UTF-8. The class is reached only through the single Instance and keeps no per-call
 * fields. The static Redirect and SendFormRequestWithCookies set their own fixed headers and read
 * their responses directly.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace ValriNo
{
    /// <summary>
    /// class for operations with http protocol
    /// </summary>
    public class HTTPOperations : IHttpOperations
    {
        /// <summary>
        /// Private constructor, so the static _instance below, created when the type is
        /// initialised, is the only object of this class.
        /// </summary>
        HTTPOperations() { }

        /// <summary>
        /// singleton
        /// </summary>
        public static HTTPOperations Instance
        {
            get { return _instance; }
        }

        static HTTPOperations _instance = new HTTPOperations();      

        /// <summary>
        /// makes http request with cookies
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="collection">cookies</param>
        /// <param name="headers">headers</param>
        /// <param name="authKey">authentification key</param>
        /// <returns>html document</returns>
        public string RequestSourceWithCookies(string url, ref CookieCollection collection, WebHeaderCollection headers = null, string authKey = null)
        {
            HttpWebRequest req = GlobalSettings.HttpGen.Instance().CreateRequest(url, collection);

            string htmlDoc = GetHtmlDocument(headers, authKey, req);

            // Runs only after the body has been read, so that cookies set by the server are
            // already in the request's CookieContainer; the caller's collection is replaced with
            // the cookies held for this URL.
            collection = req.CookieContainer.GetCookies(new Uri(url));

            return htmlDoc;
        }

        /// <summary>
        /// makes http request
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="headers">headers</param>
        /// <param name="authKey">authentification key</param>
        /// <param name="withCookies">include cookies</param>
        /// <returns>html document</returns>
        public string RequestSource(string url, WebHeaderCollection headers = null, string authKey = null, bool withCookies = true)
        {
            HttpWebRequest req = GlobalSettings.HttpGen.Instance().CreateRequest(url, withCookies);

            string htmlDoc = GetHtmlDocument(headers, authKey, req);
            return htmlDoc;
        }

        private string GetHtmlDocument(WebHeaderCollection headers, string authKey, HttpWebRequest req)
        {
            // Caller headers replace the defaults entirely: with a non-null collection,
            // User-Agent, Accept and Accept-Encoding are sent only if the collection contains
            // them.
            if (headers != null)
            {
                Misc.SetHeadersToWebRequest(req, headers);
            }
            else
            {
                req.UserAgent = @"Mozilla/5.0 (Windows NT 10.0; Win64; x64) Chrome/65.0.3325.181 DravotoVideoDownloader";
                req.Accept = @"text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                // Accept-Encoding advertises gzip and deflate, which GetRespStream unwraps when
                // the server uses either.
                req.Headers[HttpRequestHeader.AcceptEncoding] = "gzip, deflate";
            }
            // authKey is added verbatim as the Authorization value, so it must already contain any
            // scheme prefix.
            if (!String.IsNullOrEmpty(authKey))
            {
                req.Headers.Add(HttpRequestHeader.Authorization, authKey);
            }
            string htmlDoc;
            // The encoding is taken from the response headers before the body is read; both the
            // response and the reader are disposed once the text is in hand.
            using (HttpWebResponse resp = GlobalSettings.HttpGen.Instance().GetResponse(req))
            {
                System.Text.Encoding enc = GetEncoding(resp);
                using (StreamReader reader = new StreamReader(GetRespStream(resp), enc))
                {
                    htmlDoc = reader.ReadToEnd();
                }
            }
            return htmlDoc;
        }

        /// <summary>
        /// performs http redirection
        /// </summary>
        /// <param name="inputUrl">url to be redirected</param>
        /// <param name="outputUrl">redirected url</param>
        public static void Redirect(string inputUrl, ref string outputUrl)
        {
            HttpWebRequest req = GlobalSettings.HttpGen.Instance().CreateRequest(inputUrl, true);
            req.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1) DravotoVideoDownloader";
            req.Accept = "text/html, application/xhtml+xml, image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*";
            // Automatic redirects are off so the 3xx response itself comes back and its Location
            // header can be read.
            req.AllowAutoRedirect = false;
            HttpWebResponse resp = GlobalSettings.HttpGen.Instance().GetResponse(req);
            // Several enum names share a numeric value, so the statuses accepted are 300, 301,
            // 302, 303, 305 and 307.
            if (resp.StatusCode == HttpStatusCode.Found ||
                 resp.StatusCode == HttpStatusCode.Moved ||
                 resp.StatusCode == HttpStatusCode.MultipleChoices ||
                 resp.StatusCode == HttpStatusCode.MovedPermanently ||
                 resp.StatusCode == HttpStatusCode.Ambiguous ||
                 resp.StatusCode == HttpStatusCode.SeeOther ||
                 resp.StatusCode == HttpStatusCode.Redirect ||
                 resp.StatusCode == HttpStatusCode.UseProxy ||
                 resp.StatusCode == HttpStatusCode.TemporaryRedirect ||
                 resp.StatusCode == HttpStatusCode.RedirectKeepVerb ||
                 resp.StatusCode == HttpStatusCode.RedirectMethod)
            {
                // Location is returned exactly as sent, possibly as a relative path, and is null
                // when the header is absent.
                outputUrl = resp.Headers["Location"];
            }
            else
            {
                // When the status is not a redirect, outputUrl gets the literal text "not
                // redirected" rather than null, so callers must compare against that string.
                outputUrl = "not redirected";
            }
            resp.Close();
        }

        /// <summary>
        /// send http get request
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="htmlDoc">html document-result</param>
        /// <param name="referer">referer</param>
        /// <param name="data">request's query</param>
        /// <param name="isKeys">is there a query in request</param>
        public static void SendFormRequestWithCookies(string url, ref string htmlDoc, string referer, string data, bool isKeys)
        {
            HttpWebRequest req = GlobalSettings.HttpGen.Instance().CreateRequest(url, true);
            // The form is sent with POST, redirects are followed, and the reply is read as UTF-8
            // whatever charset the server declares.
            req.Method = "POST";
            req.AllowAutoRedirect = true;
            req.Referer = referer;
            req.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1) DravotoVideoDownloader";
            req.Accept = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*";
            req.ContentType = "application/x-www-form-urlencoded";
            // Two fixed cookies for one site domain are always added before sending; this needs
            // the request's CookieContainer to be non-null.
            req.CookieContainer.Add(new Cookie("age_check", "1", "/", ".youporn.com"));
            req.CookieContainer.Add(new Cookie("screen_width", "1920", "/", ".youporn.com"));
            if (isKeys)
            {
                // ASCII encoding turns every non-ASCII character into '?', so data must already be
                // URL-encoded form text.
                byte[] bufData = new System.Text.ASCIIEncoding().GetBytes(data);
                Stream strmReq = req.GetRequestStream();
                strmReq.Write(bufData, 0, bufData.Length);
                strmReq.Close();
            }
            else // no keys
            {
                // With no body, the POST carries an explicit Content-Length of zero.
                req.ContentLength = 0;
            }
            using (HttpWebResponse resp = GlobalSettings.HttpGen.Instance().GetResponse(req))
            using (StreamReader strmRdr = new StreamReader(resp.GetResponseStream(), System.Text.Encoding.UTF8))
            {
                htmlDoc = strmRdr.ReadToEnd();
            }
        }

        /// <summary>
        /// gets certain number of bytes from file via http
        /// </summary>
        /// <param name="url">url address</param>
        /// <param name="byteNumber">number of bytes</param>
        /// <returns>byte array containing certain number of first bytes</returns>
        public static char[] GetBytesFromUrl(string url, int byteNumber)
        {
            HttpWebRequest req = GlobalSettings.HttpGen.Instance().CreateRequest(url, true);
            // The buffer counts decoded characters, not bytes: the count is taken after
            // decompression and charset decoding.
            char[] buf = new char[byteNumber];

            using (HttpWebResponse resp = GlobalSettings.HttpGen.Instance().GetResponse(req))
            {
                System.Text.Encoding enc = GetEncoding(resp);
                using (StreamReader reader = new StreamReader(GetRespStream(resp), enc))
                {
                    // ReadBlock stops at the end of the stream, and any unfilled tail of buf stays
                    // '\0'.
                    reader.ReadBlock(buf, 0, byteNumber);
                }
            }
            return buf;
        }

        private static Stream GetRespStream(HttpWebResponse resp)
        {
            Stream respStream = resp.GetResponseStream();
            // Content-Encoding is compared case-insensitively and gzip is tested before deflate;
            // any other value returns the raw stream. The wrapper owns the inner stream, so
            // disposing it also closes the response stream.
            if (resp.ContentEncoding.ToLower().Contains("gzip"))
            {
                respStream = new GZipStream(respStream, CompressionMode.Decompress);
            }
            else if (resp.ContentEncoding.ToLower().Contains("deflate"))
            {
                respStream = new DeflateStream(respStream, CompressionMode.Decompress);
            }
            return respStream;
        }

        private static System.Text.Encoding GetEncoding(HttpWebResponse resp)
        {
            System.Text.Encoding enc = System.Text.Encoding.UTF8;

            // The charset is read from Content-Type, e.g. 'text/html; charset=windows-1251' gives
            // windows-1251, and the name stops at the first character that is not a letter, digit
            // or hyphen. A matched name that Encoding.GetEncoding doesn't know makes it throw.
            Match m = Regex.Match(resp.ContentType, "charset=([a-zA-Z0-9-]+)", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                enc = System.Text.Encoding.GetEncoding(m.Groups[1].ToString());
            }
            return enc;
        }
    }
}
