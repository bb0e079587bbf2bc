/*
 * Tests the YouTube sign-in and upload against the test server, whose address the constructor
 * writes into the client secrets, the service base URI and the reachability check. A scripted
 * browser fetches the authorization page and follows the Allow or Deny link, so sign-in runs with
 * no user. Run starts an upload and turns its events into a progress list, a video id and a
 * completion signal. The tests wait on that signal to check progress, the uploaded bytes, Stop and
 * Resume, and Cancel. Each test instance clears the stored tokens and writes a fresh random file,
 * which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using Google.Apis.YouTube.v3;
using NewApiYouTubeUpload;
using Tests.Helpers;
using Xunit;

namespace Tests.NewApiYouTubeUpload
{
    public class YouTubeUploadTests : IDisposable
    {
        /// <summary>
        /// Temporary file holding the random bytes that every upload test sends.
        /// </summary>
        readonly string _file = Path.GetTempFileName();
        /// <summary>
        /// At 1,300,000 bytes, the upload produces several progress reports before it completes.
        /// </summary>
        readonly byte[] _bytes = new byte[1300000];

        public YouTubeUploadTests()
        {
            // The auth and token endpoints point at the test server, so the whole OAuth exchange
            // stays local.
            GoogleAuthorizationProviderBase.ClientSecretsJson =
                $"{{\"installed\":{{\"client_id\":\"tests\",\"client_secret\":\"secret\",\"auth_uri\":\"{StandIn.Url}/o/oauth2/auth\",\"token_uri\":\"{StandIn.Url}/o/oauth2/token\"}}}}";
            GoogleAuthorizationProviderBase.ReachabilityHost = "127.0.0.1";
            YouTubeService.DefaultBaseUri = StandIn.Url + "/";
            // Clears saved tokens so each test starts signed out and Authorize has to launch the
            // browser.
            new FileDataStore(GoogleWebAuthorizationBroker.Folder).ClearAsync().Wait();
            // A fixed seed makes the file content the same on every run.
            new Random(5).NextBytes(_bytes);
            File.WriteAllBytes(_file, _bytes);
        }

        public void Dispose() => File.Delete(_file);

        // A browser whose user clicks the link named on the authorization page.
        static Action<string> Browser(string click) => url => Task.Run(() =>
        {
            using (var client = new HttpClient())
            {
                var page = client.GetStringAsync(url).Result;
                // Captures the href of the anchor whose text equals click. HtmlDecode turns
                // entities such as &amp; back into characters before the link is requested.
                var link = Regex.Match(page, $"<a href=\"([^\"]*)\">{click}</a>").Groups[1].Value;
                client.GetStringAsync(HttpUtility.HtmlDecode(link)).Wait();
            }
        });

        /// <summary>
        /// Returns a copy taken under the lock because server threads keep appending while the test
        /// counts hits.
        /// </summary>
        static List<string> Recorded()
        {
            lock (StandInServer.Program.Recorded) return StandInServer.Program.Recorded.ToList();
        }

        [Fact]
        public void Authorize_signs_in_is_declined_and_resets()
        {
            var provider = new YouTubeAuthorizationProvider(Browser("Allow"));
            Assert.Equal(GoogleAuthorizationResult.Success, provider.Authorize());
            // Counts revocations before the reset, so the check below needs exactly one more and
            // does not depend on earlier tests.
            var revoked = Recorded().Count(hit => hit == "sign-in: token revoked");
            provider.ResetAuthorization();
            Assert.Equal(revoked + 1, Recorded().Count(hit => hit == "sign-in: token revoked"));

            // Following the Deny link must come back as DeclinedByUser rather than as an error.
            Assert.Equal(GoogleAuthorizationResult.DeclinedByUser, new YouTubeAuthorizationProvider(Browser("Deny")).Authorize());

            Assert.Equal(GoogleAuthorizationResult.Success, new YouTubeAuthorizationProvider(Browser("Allow")).Authorize());
            var launched = 0;
            // Wraps the browser to count launches; Authorize after creating the uploader must open
            // the browser exactly once.
            var forced = new YouTubeAuthorizationProvider(url => { launched++; Browser("Allow")(url); });
            var uploader = new NewApiYouTubeUploader(forced, true);
            Assert.Equal(GoogleAuthorizationResult.Success, forced.Authorize());
            Assert.Equal(1, launched);
            // A missing file surfaces as FileNotFoundException from the awaited upload.
            Assert.Throws<FileNotFoundException>(() => uploader.Upload("missing.mp4", "t", "d", new string[0], "private").GetAwaiter().GetResult());

            // Names under .invalid never resolve, so the reachability check fails and Authorize
            // reports ConnectionError.
            GoogleAuthorizationProviderBase.ReachabilityHost = "nothere.invalid";
            Assert.Equal(GoogleAuthorizationResult.ConnectionError, new YouTubeAuthorizationProvider(Browser("Allow")).Authorize());
        }

        /// <summary>
        /// Signs in, creates an uploader, wires its events and starts one upload. Done is set by
        /// whichever of success or failure comes first.
        /// </summary>
        class Run
        {
            public readonly List<int> Progress = new List<int>();
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public string VideoId;
            public bool Failed;
            public readonly NewApiYouTubeUploader Uploader;

            public Run(string file, Action<Run> onFirstProgress = null)
            {
                var provider = new YouTubeAuthorizationProvider(Browser("Allow"));
                Assert.Equal(GoogleAuthorizationResult.Success, provider.Authorize());
                Uploader = new NewApiYouTubeUploader(provider, false);
                Uploader.ProgressChanged += p =>
                {
                    lock (Progress) Progress.Add(p);
                    // onFirstProgress fires once, on the first report, letting a test stop or
                    // cancel an upload already in progress.
                    if (Progress.Count == 1) onFirstProgress?.Invoke(this);
                };
                Uploader.ResponseReceived += id => { VideoId = id; Done.Set(); };
                Uploader.UploadFailed += () => { Failed = true; Done.Set(); };
                Uploader.Upload(file, "Tests video", "uploaded by the tests", new[] { "tests" }, "private");
            }
        }

        [Fact]
        public void Upload_reports_progress_and_the_new_video_id()
        {
            var run = new Run(_file);
            // The response event carries the video id; the test allows 30 seconds for it.
            Assert.True(run.Done.Wait(30000));
            Assert.False(run.Failed);
            // Waits for the 100 report, since it may arrive after the response event.
            Assert.True(SpinWait.SpinUntil(() => run.Progress.Contains(100), 5000));
            // Progress values must never decrease.
            Assert.Equal(run.Progress.OrderBy(p => p), run.Progress);
            // The server's copy under the returned id must match the file byte for byte.
            Assert.Equal(_bytes, StandInServer.Program.Videos[run.VideoId]);
        }

        [Fact]
        public void Stop_then_Resume_completes_the_upload()
        {
            var run = new Run(_file, r => r.Uploader.Stop());
            // While stopped, no completion arrives within a second; only Resume lets the upload
            // finish.
            Assert.False(run.Done.Wait(1000));
            run.Uploader.Resume();
            Assert.True(run.Done.Wait(30000));
            Assert.False(run.Failed);
            Assert.Equal(_bytes, StandInServer.Program.Videos[run.VideoId]);
        }

        [Fact]
        public void Cancel_raises_nothing_more_and_frees_the_file()
        {
            var run = new Run(_file, r => r.Uploader.Cancel());
            Assert.False(run.Done.Wait(1000));
            // After Cancel, only the first progress report exists and no completion or failure is
            // raised.
            Assert.Single(run.Progress);
            // Opening the file with FileShare.None succeeds only if the uploader has released its
            // handle.
            using (new FileStream(_file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }
    }
}
