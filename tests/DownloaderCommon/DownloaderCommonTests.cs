/*
 * Tests for DownloaderCommon. They cover CurlHelper against a local HTTP server, the mapping from
 * engine error codes to DownloadError values and message categories, and the call-stack file
 * ErrorReporter writes. They time HeartBeatMaintainer, reached by name through reflection, and
 * check that MediaPathCreator gives fresh paths. They check that MultiThreadQueue runs one action
 * at a time and keeps only the latest pending one, and how States combine by priority. Two tests
 * change shared state: a static ResourceManager and a folder under common application data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Resources;
using System.Threading;
using AlvaLin;
using DownloaderCommon;
using DownloaderCommon.ErrorHandlers;
using DownloaderCommon.Errors;
using DownloaderCommon.ThreadSafeQueue;
using Tests.Helpers;
using Xunit;

namespace Tests.DownloaderCommon
{
    public class DownloaderCommonTests
    {
        [Fact]
        public void CurlHelper_fetches_a_page_with_the_cookies_given_and_prints_the_jar()
        {
            // The server sets a session cookie and echoes back the Cookie header it received.
            using (var server = new LocalServer(context =>
            {
                context.Response.AppendHeader("Set-Cookie", "session=s1; path=/");
                LocalServer.Write(context, "cookies:" + context.Request.Headers["Cookie"]);
            }))
            {
                var cookies = new CookieCollection { new Cookie("user", "ann"), new Cookie("lang", "en") };
                // The given cookies are sent in collection order, each as name=value followed by a
                // semicolon.
                Assert.Equal("cookies:user=ann;lang=en;", new CurlHelper().Start(server.Url + "page", cookies));

                // With the third argument true, the cookie jar is printed after the page. Jar
                // lines are tab-separated, so "\tsession\ts1" is the cookie the server set.
                var withJar = new CurlHelper().Start(server.Url + "page", new CookieCollection(), true);
                Assert.StartsWith("cookies:", withJar);
                Assert.Contains("\tsession\ts1", withJar);
            }
        }

        /// <summary>
        /// Returning "text of " plus the key lets the test see which resource key an attribute asks
        /// for.
        /// </summary>
        class Texts : ResourceManager
        {
            public override string GetString(string name) => "text of " + name;
        }

        [Fact]
        public void Engine_error_codes_map_to_errors_and_message_categories()
        {
            var handler = new DownloaderErrorHandler();
            // Each key is an engine code given to ParseError; its pair is the expected Error value
            // and message category.
            var expected = new Dictionary<uint, Tuple<uint, ErrorMessageCategory>>
            {
                { 19, Tuple.Create(DownloadError.CreateFile.Error, ErrorMessageCategory.CannotSave) },
                { 21, Tuple.Create(DownloadError.CreateFile.Error, ErrorMessageCategory.CannotSave) },
                { 18, Tuple.Create(DownloadError.ReadFromDownloadStream.Error, ErrorMessageCategory.ConnectionProblems) },
                { 17, Tuple.Create(DownloadError.WriteToFile.Error, ErrorMessageCategory.CannotSave) },
                { 22, Tuple.Create(DownloadError.CancelExceed.Error, ErrorMessageCategory.Unknown) },
                { 20, Tuple.Create(DownloadError.Unknown, ErrorMessageCategory.Unknown) },
                { 129, Tuple.Create(DownloadError.DownloadProcess.Error, ErrorMessageCategory.ConnectionProblems) },
                { 140, Tuple.Create(DownloadError.DownloadProcess.Error, ErrorMessageCategory.ConnectionProblems) },
                { 134, Tuple.Create(DownloadError.DataMissing.Error, ErrorMessageCategory.ConnectionProblems) },
                { 131, Tuple.Create(DownloadError.OpenConnection.Error, ErrorMessageCategory.ConnectionProblems) },
                { 130, Tuple.Create(DownloadError.Unknown, ErrorMessageCategory.Unknown) },
                { 5, Tuple.Create(DownloadError.Undefined.Error, ErrorMessageCategory.Unknown) },
            };
            foreach (var pair in expected)
            {
                var error = handler.ParseError(pair.Key);
                Assert.IsType<DownloadError>(error);
                Assert.Equal(pair.Value.Item1, error.Error);
                Assert.Equal(pair.Value.Item2, error.GetMessageCategory());
            }
            Assert.Equal(ErrorMessageCategory.InitializationError, new DownloadError(DownloadError.InitializationError).GetMessageCategory());
            // These two lines check that == gives true for a null ConversionError and false for a
            // defined one.
            ConversionError noError = null;
            Assert.True(noError == null);
            Assert.True(ConversionError.CantCreateDirectory != null);

            // The static ResourceManager stays replaced after this test, since nothing resets it.
            LocalizableDescriptionAttribute.ResourceManager = new Texts();
            // CannotSave's description is looked up through the resource manager under the key
            // TaskErrorSaveFileProblem.
            var description = (DescriptionAttribute)typeof(ErrorMessageCategory).GetField("CannotSave").GetCustomAttributes(typeof(DescriptionAttribute), false).Single();
            Assert.Equal("text of TaskErrorSaveFileProblem", description.Description);
        }

        [Fact]
        public void ErrorReporter_writes_a_call_stack_file()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Dravoto\DravotoVideoDownloader");
            // The files present beforehand are noted, so the new report is found by difference,
            // and Single requires exactly one.
            var before = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            global::DownloaderCommon.ErrorReporter.ErrorReporter.Report("first line\r\nit's second", "Mix.cs", "42");

            var written = Directory.GetFiles(folder).Except(before).Single();
            // The message is split at the line break into two stack lines, with the apostrophe
            // turned into a space and a trailing space on each. The other lines carry the file,
            // the line number and fixed values.
            Assert.Equal(new[] { "FileName = Mix.cs", "Line = 42", "CodeType = Managed", "CrashThreadId = 666", "[CallStack]",
                "UICallStackLine0 = first line ", "UICallStackLine1 = it s second " }, File.ReadAllLines(written));
            File.Delete(written);
        }

        [Fact]
        public void HeartBeatMaintainer_sends_once_an_interval_until_stopped()
        {
            var bodies = new List<string>();
            using (var server = new LocalServer(context =>
            {
                lock (bodies) bodies.Add(context.Request.HttpMethod + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
            }))
            {
                var info = new HeartBeatInfo(new Uri(server.Url + "beat"), HttpMethod.Post, "alive", TimeSpan.FromMilliseconds(300));
                // HeartBeatMaintainer is reached through reflection: the type is looked up by name
                // in the DownloaderCommon assembly, built with the HeartBeatInfo and driven by its
                // Start and Stop.
                var type = typeof(MediaPathCreator).Assembly.GetType("DownloaderCommon.HeartBeatMaintainer");
                var maintainer = Activator.CreateInstance(type, info);
                type.GetMethod("Start").Invoke(maintainer, null);
                // At a 300 ms interval, 1100 ms allows about three beats; the 2 to 5 range leaves
                // room for timing slack.
                Thread.Sleep(1100);
                type.GetMethod("Stop").Invoke(maintainer, null);
                // The wait after Stop is longer than one interval, so a beat already under way
                // arrives before the count is taken.
                Thread.Sleep(400);
                int count;
                lock (bodies) count = bodies.Count;
                Assert.InRange(count, 2, 5);
                // No beat arrives in a further 700 ms, more than two intervals, which shows the
                // maintainer has stopped.
                Thread.Sleep(700);
                lock (bodies)
                {
                    Assert.Equal(count, bodies.Count);
                    // Every beat is a POST carrying the body "alive".
                    Assert.All(bodies, b => Assert.Equal("POST alive", b));
                }
            }
        }

        [Fact]
        public void MediaPathCreator_gives_fresh_paths_in_its_folder()
        {
            var creator = new MediaPathCreator("media");
            var first = creator.CreateRandomPathInTempFolder();
            Assert.Equal(Path.Combine(Path.GetTempPath(), "media"), Path.GetDirectoryName(first));
            Assert.NotEqual(first, creator.CreateRandomPathInTempFolder());
        }

        [Fact]
        public void MultiThreadQueue_runs_one_action_at_a_time_and_keeps_only_the_latest_pending()
        {
            var queue = new MultiThreadQueue();
            var log = new List<string>();
            var started = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var done = new ManualResetEventSlim();
            // Action A blocks until release is set, so B and C are queued while it runs.
            queue.Queue(new QueueAction(() => { log.Add("A"); started.Set(); release.Wait(); }));
            Assert.True(started.Wait(5000));
            Assert.False(queue.IsAvailable);
            queue.Queue(new QueueAction(() => log.Add("B")));
            // C replaces the pending B, so B never runs and the log reads A, C.
            queue.Queue(new QueueAction(() => { log.Add("C"); done.Set(); }));
            release.Set();
            Assert.True(done.Wait(5000));
            SpinWait.SpinUntil(() => queue.IsAvailable, 5000);
            Assert.Equal(new[] { "A", "C" }, log);

            // An action that throws still frees the queue.
            queue.Queue(new QueueAction(() => throw new InvalidOperationException()));
            Assert.True(SpinWait.SpinUntil(() => queue.IsAvailable, 5000));
        }

        [Fact]
        public void States_combine_by_priority()
        {
            // The null entry must be tolerated. Working outranks Error and Finished in
            // GetForegroundState, Error wins in the error-important variant, and an empty array
            // gives Initialized.
            var states = new[] { State.Finished, State.Working, State.Error, null };
            Assert.Equal(State.Working, states.GetForegroundState());
            Assert.Equal(State.Error, states.GetForegroundStateWhenErrorImportant());
            Assert.Equal(State.Initialized, new State[0].GetForegroundState());
            Assert.True(State.Waiting.IsWaitingInQueue());
            Assert.True(State.Paused.IsWorkingPaused());
            Assert.False(State.Finished.IsWorkingPausedWaiting());
        }
    }
}
