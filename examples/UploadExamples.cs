using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Google.Apis.YouTube.v3;
using NewApiYouTubeUpload;

namespace Examples
{
    public static partial class Program
    {
        static void RegisterUploadExamples()
        {
            // upload <file> <title>: signs in at the stand-in server (stubs/StandInServer), where the browser
            // below clicks Allow, and uploads the file to it, printing the progress and the new video's id;
            // then revokes the sign-in
            Commands["upload"] = args =>
            {
                GoogleAuthorizationProviderBase.ClientSecretsJson = GoogleAuthorizationProviderBase.ClientSecretsJson
                    .Replace("https://accounts.google.com/", StandIn);
                GoogleAuthorizationProviderBase.ReachabilityHost = "127.0.0.1";
                YouTubeService.DefaultBaseUri = StandIn;
                var provider = new YouTubeAuthorizationProvider(ClickAllow);
                Console.WriteLine($"authorize: {provider.Authorize()}");
                var uploader = new NewApiYouTubeUploader(provider, false);
                var done = new ManualResetEventSlim();
                uploader.ProgressChanged += percent => Console.WriteLine($"progress: {percent}%");
                uploader.ResponseReceived += id => { Console.WriteLine($"video id: {id}"); done.Set(); };
                uploader.UploadFailed += () => { Console.WriteLine("upload failed"); done.Set(); };
                uploader.Upload(args[0], args[1], "uploaded by the example", new string[0], "private").Wait();
                done.Wait();
                provider.ResetAuthorization();
                PrintRecorded();
            };
        }

        // The browser: shows the authorization page's links and follows Allow.
        static void ClickAllow(string url) => Task.Run(() =>
        {
            using (var client = new HttpClient())
            {
                var page = client.GetStringAsync(url).Result;
                Console.WriteLine("browser: " + Regex.Replace(page, "<[^>]*>", " ").Trim());
                var allow = Regex.Match(page, "<a href=\"([^\"]*)\">Allow</a>").Groups[1].Value;
                client.GetStringAsync(HttpUtility.HtmlDecode(allow)).Wait();
            }
        });
    }
}
