// The stand-in's sign-in and video upload routes (see Program.cs):
//   GET  /o/oauth2/auth    the authorization page: an Allow link back to the redirect address with a new
//                          code, and a Deny link with error=access_denied.
//   POST /o/oauth2/token   a token for a code of the page (once) or for a refresh token; else invalid_grant.
//   GET|POST /o/oauth2/revoke  forgets the token (and its pair); an unknown one is invalid_token.
//   POST /upload/youtube/v3/videos?uploadType=resumable  starts a resumable upload of a video's
//                          metadata for a known access token, answering the session address.
//   PUT  the session address   takes the chunks (Content-Range); 308 with the Range received until the
//                          last, then keeps the video under a new id and answers it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
    public static partial class Program
    {
        public static readonly Dictionary<string, byte[]> Videos = new Dictionary<string, byte[]>();
        static readonly HashSet<string> Codes = new HashSet<string>();
        static readonly Dictionary<string, string> RefreshTokens = new Dictionary<string, string>();
        static readonly Dictionary<string, Upload> Uploads = new Dictionary<string, Upload>();

        class Upload
        {
            public JObject Video;
            public MemoryStream Received = new MemoryStream();
        }

        static string NewId() => Guid.NewGuid().ToString("N");

        static bool HandleGoogle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            var query = request.QueryString;
            lock (Codes)
            {
                // The page hands out a code at once, with no sign-in. It never checks client_id or
                // redirect_uri against a registered client, which Google's authorization endpoint
                // does.
                if (request.HttpMethod == "GET" && path == "/o/oauth2/auth")
                {
                    var code = NewId();
                    Codes.Add(code);
                    var back = query["redirect_uri"] + (query["redirect_uri"].Contains("?") ? "&" : "?");
                    var state = query["state"] == null ? "" : "&state=" + HttpUtility.UrlEncode(query["state"]);
                    WriteText(context, 200, "text/html; charset=utf-8",
                        $"<html><body><p>{HttpUtility.HtmlEncode(query["client_id"])} asks for {HttpUtility.HtmlEncode(query["scope"])}</p>" +
                        $"<a href=\"{HttpUtility.HtmlAttributeEncode(back + "code=" + code + state)}\">Allow</a> " +
                        $"<a href=\"{HttpUtility.HtmlAttributeEncode(back + "error=access_denied" + state)}\">Deny</a></body></html>");
                }
                else if (request.HttpMethod == "POST" && path == "/o/oauth2/token")
                {
                    var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
                    var refresh = form["grant_type"] == "refresh_token" ? form["refresh_token"] : NewId();
                    // The client_id, client_secret and redirect_uri of the exchange are not
                    // checked here, unlike Google's token endpoint.
                    if (form["grant_type"] == "authorization_code" ? !Codes.Remove(form["code"] ?? "") : !RefreshTokens.ContainsKey(refresh ?? ""))
                    {
                        WriteText(context, 400, "application/json", "{\"error\":\"invalid_grant\"}");
                        return true;
                    }
                    var access = NewId();
                    // A refresh grant answers the same refresh token, and its new access token
                    // replaces the old one, which then fails below. With Google, earlier access
                    // tokens stay valid until they expire, while here the stated expires_in is
                    // never enforced.
                    RefreshTokens[refresh] = access;
                    Keep("sign-in: token issued");
                    WriteText(context, 200, "application/json",
                        new JObject { ["access_token"] = access, ["token_type"] = "Bearer", ["expires_in"] = 3600, ["refresh_token"] = refresh }.ToString());
                }
                else if (path == "/o/oauth2/revoke")
                {
                    var token = query["token"] ?? HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd())["token"];
                    var pair = RefreshTokens.FirstOrDefault(p => p.Key == token || p.Value == token);
                    if (pair.Key == null)
                    {
                        WriteText(context, 400, "application/json", "{\"error\":\"invalid_token\"}");
                        return true;
                    }
                    RefreshTokens.Remove(pair.Key);
                    Keep("sign-in: token revoked");
                    WriteText(context, 200, "application/json", "{}");
                }
                else if (path == "/upload/youtube/v3/videos")
                {
                    var bearer = (request.Headers["Authorization"] ?? "").Replace("Bearer ", "");
                    if (!RefreshTokens.ContainsValue(bearer))
                        WriteText(context, 401, "application/json", "{\"error\":\"unauthorized\"}");
                    else if (request.HttpMethod == "POST" && query["uploadType"] == "resumable" && query["upload_id"] == null)
                    {
                        var id = NewId();
                        Uploads[id] = new Upload { Video = JObject.Parse(new StreamReader(Body(request)).ReadToEnd()) };
                        context.Response.AddHeader("Location", $"http://{request.Url.Authority}{path}?uploadType=resumable&upload_id={id}");
                        WriteText(context, 200, "application/json", "");
                    }
                    else if (request.HttpMethod == "PUT" && query["upload_id"] != null && Uploads.TryGetValue(query["upload_id"], out var upload))
                        TakeChunk(context, upload);
                    else
                        return false;
                }
                else
                    return false;
            }
            return true;
        }

        // Content-Range "bytes first-last/total" carries a chunk; "bytes */total" asks how much was received.
        static void TakeChunk(HttpListenerContext context, Upload upload)
        {
            var range = context.Request.Headers["Content-Range"].Substring("bytes ".Length).Split('/');
            var chunk = new MemoryStream();
            Body(context.Request).CopyTo(chunk);
            if (range[0] != "*" && long.Parse(range[0].Split('-')[0]) == upload.Received.Length)
                chunk.WriteTo(upload.Received);
            if (range[1] != "*" && upload.Received.Length == long.Parse(range[1]))
            {
                var id = NewId().Substring(0, 11);
                upload.Video["id"] = id;
                Videos[id] = upload.Received.ToArray();
                Keep($"upload: {id} \"{upload.Video["snippet"]?["title"]}\" {upload.Received.Length} bytes");
                WriteText(context, 200, "application/json", upload.Video.ToString());
                return;
            }
            context.Response.StatusCode = 308;
            context.Response.StatusDescription = "Resume Incomplete";
            if (upload.Received.Length > 0)
                context.Response.AddHeader("Range", $"bytes=0-{upload.Received.Length - 1}");
            context.Response.ContentLength64 = 0;
        }

        // The request's body, unzipped where the client gzipped it.
        static Stream Body(HttpListenerRequest request) => request.Headers["Content-Encoding"] == "gzip"
            ? new GZipStream(request.InputStream, CompressionMode.Decompress)
            : request.InputStream;

        static void WriteText(HttpListenerContext context, int status, string contentType, string text)
        {
            context.Response.StatusCode = status;
            Write(context, Encoding.UTF8.GetBytes(text), contentType);
        }
    }
}
