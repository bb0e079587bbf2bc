/*
 * Tests the analytics collectors against a local HTTP server that records each request as its path
 * plus form body. The constructor points the static GAnalyticsCollector.CollectUri at that server,
 * so every collector built in a test posts there. Events become hits through two tables: one for
 * events without arguments and one that receives the Send arguments. The tests cover the plain
 * collector with its permission callback, the sessioned sync and async collectors, the
 * categorized, composite and delayed wrappers, and the logging option of the example program run
 * as a separate process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web;
using GAnalytics;
using GAnalytics.Common;
using GAnalytics.GAnalytics;
using GAnalytics.Parameters;
using GAnalytics.Parameters.Events;
using Tests.Helpers;
using Xunit;

namespace Tests.GAnalytics
{
    public class GAnalyticsTests : IDisposable
    {
        /// <summary>
        /// Server worker threads add to this list, so every access goes through a lock.
        /// </summary>
        readonly List<string> _hits = new List<string>();
        readonly LocalServer _server;
        /// <summary>
        /// Events missing from both tables, such as FVC_ClickedGoldDvdAd, produce no hit, as the
        /// first test shows.
        /// </summary>
        readonly Dictionary<ApplicationEvents, Func<IParameter>> _mapping = new Dictionary<ApplicationEvents, Func<IParameter>>
        {
            { ApplicationEvents.FVC_AddVideo, () => new EventHit("Videos", "Add") },
            { ApplicationEvents.FAC_Open, () => new EventHit("App", "Open") },
        };
        /// <summary>
        /// For events sent with arguments, p holds the Send arguments and p[0] becomes the event
        /// label.
        /// </summary>
        readonly Dictionary<ApplicationEvents, ParamsFunc> _mappingWithParams = new Dictionary<ApplicationEvents, ParamsFunc>
        {
            { ApplicationEvents.FVC_OutputVideoFormat, p => new EventHit("Format", "Chosen", (string)p[0]) },
        };

        public GAnalyticsTests()
        {
            // The handler runs before LocalServer closes the response. A hit from a synchronous
            // send is therefore recorded by the time Send returns.
            _server = new LocalServer(context =>
            {
                // Hits are posted, so their parameters arrive in the body. Joining path and body
                // with ? makes each record read like a query string.
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                lock (_hits) _hits.Add(context.Request.Url.AbsolutePath + "?" + body);
            });
            GAnalyticsCollector.CollectUri = new Uri(_server.Url + "collect");
        }

        public void Dispose() => _server.Dispose();

        List<string> Hits()
        {
            // Returns a copy so that assertions work on a snapshot while server threads may still
            // add to the list.
            lock (_hits) return _hits.ToList();
        }

        /// <summary>
        /// The client id contains a space, which must appear in hits as client%207.
        /// </summary>
        GAnalyticsCollector Collector(Func<bool> allowed) => new GAnalyticsCollector("UA-1", "client 7", allowed, _mapping, _mappingWithParams);

        [Fact]
        public void GAnalyticsCollector_sends_event_hits_with_the_ids_unless_not_allowed()
        {
            var allowed = true;
            var collector = Collector(() => allowed);
            collector.Send(new EventHit("Cat", "Act"));
            collector.Send(ApplicationEvents.FVC_OutputVideoFormat, "mp4 & more");
            // FVC_ClickedGoldDvdAd has no mapping and sends nothing.
            collector.Send(ApplicationEvents.FVC_ClickedGoldDvdAd);
            // The callback is read on each send; once it returns false, even a mapped event sends
            // nothing.
            allowed = false;
            collector.Send(ApplicationEvents.FVC_AddVideo);

            // The parameters always come in the same order: v, tid, cid, t, then ec, ea and el.
            // Spaces encode as %20 and & as %26.
            Assert.Equal(new[]
            {
                "/collect?v=1&tid=UA-1&cid=client%207&t=event&ec=Cat&ea=Act",
                "/collect?v=1&tid=UA-1&cid=client%207&t=event&ec=Format&ea=Chosen&el=mp4%20%26%20more",
            }, Hits());
            // Decoding the label gives back the original text.
            Assert.Equal("mp4 & more", HttpUtility.ParseQueryString(Hits()[1].Split('?')[1])["el"]);
        }

        [Fact]
        public void Sessioned_collector_starts_the_session_on_the_first_hit_and_ends_it_at_shutdown()
        {
            // With CreateSync, the first hit carries sc=start and the application name and version
            // as cd1 and cd2; later hits carry neither.
            var collector = SessionedGAnalyticsCollector.CreateSync("UA-2", "c", "App", "2.5", () => true, _mapping, _mappingWithParams);
            collector.Send(ApplicationEvents.FVC_AddVideo);
            collector.Send(ApplicationEvents.FAC_Open);
            ((IWaitableCollector)collector).WaitWorkCompleted();
            ((IWaitableCollector)collector).WaitWorkCompleted();

            // The closing hit has only sc=end and no t= parameter. It is recorded once even though
            // the wait is called twice.
            Assert.Equal(new[]
            {
                "/collect?v=1&tid=UA-2&cid=c&t=event&ec=Videos&ea=Add&sc=start&cd1=App&cd2=2.5",
                "/collect?v=1&tid=UA-2&cid=c&t=event&ec=App&ea=Open",
                "/collect?v=1&tid=UA-2&cid=c&sc=end",
            }, Hits());
        }

        [Fact]
        public void Async_collector_queues_and_the_waiter_drains_the_queue()
        {
            // Create gives the asynchronous variant, whose Send queues the hit. The shared
            // GAnalyticsWaiter then blocks until the queue has been sent, including the session
            // end.
            var collector = SessionedGAnalyticsCollector.Create("UA-3", "c", "App", "1", () => true, _mapping, _mappingWithParams);
            for (var i = 0; i < 5; i++)
                collector.Send(new EventHit("Loop", i.ToString()));
            GAnalyticsWaiter.Instance.WaitWorkCompleted();

            // Filtering on UA-3 counts only this collector's hits.
            var hits = Hits().Where(h => h.Contains("tid=UA-3")).ToList();
            Assert.Equal(6, hits.Count);
            // The five loop hits keep queue order, ea=0 through ea=4, and the sixth hit ends the
            // session.
            Assert.Equal(Enumerable.Range(0, 5).Select(i => "ea=" + i), hits.Take(5).Select(h => h.Split('&').First(p => p.StartsWith("ea="))));
            Assert.EndsWith("sc=end", hits[5]);
        }

        [Fact]
        public void Categorized_and_composite_collectors()
        {
            // The categorized wrapper supplies the category; SuperSalePack is sent as "Super
            // Sale".
            var categorized = new GAnalyticsCategorizedCollector(Collector(() => true), GATrackingCategories.SuperSalePack);
            categorized.SendEventHit("Shown");
            categorized.SendEventHitWithLabel("Clicked", "banner");
            // The compositor forwards one Send to each collector in list order, giving one hit per
            // tracking id.
            new AnalyticCollectorsCompositor(new List<AnalyticsCollectorBase> { Collector(() => true), new GAnalyticsCollector("UA-9", "d", () => true, _mapping, _mappingWithParams) })
                .Send(ApplicationEvents.FAC_Open);

            Assert.Equal(new[]
            {
                "/collect?v=1&tid=UA-1&cid=client%207&t=event&ec=Super%20Sale&ea=Shown",
                "/collect?v=1&tid=UA-1&cid=client%207&t=event&ec=Super%20Sale&ea=Clicked&el=banner",
                "/collect?v=1&tid=UA-1&cid=client%207&t=event&ec=App&ea=Open",
                "/collect?v=1&tid=UA-9&cid=d&t=event&ec=App&ea=Open",
            }, Hits());
        }

        [Fact]
        public void Delayed_collector_holds_its_parameters_until_SendAll_and_sends_each_once()
        {
            var delayed = new DelayedGAnalyticsCollector(Collector(() => true));
            var once = new OnceSendParameter(new EventHit("Once", "Sent"));
            var skipped = new OnceSendParameter(new EventHit("Never", "Sent"));
            // Freeze keeps ShouldSend at false, so setting it to true afterwards has no effect and
            // this hit never goes out.
            skipped.ShouldSend = false;
            skipped.Freeze();
            skipped.ShouldSend = true;
            delayed.Add(once);
            // Adding the same instance twice still produces one hit.
            delayed.Add(once);
            delayed.Add(skipped);
            Assert.Empty(Hits());

            delayed.SendAll();
            // A second SendAll does not resend a parameter that has already been sent.
            delayed.Add(once);
            delayed.SendAll();
            Assert.Equal(new[] { "/collect?v=1&tid=UA-1&cid=client%207&t=event&ec=Once&ea=Sent" }, Hits());
        }

        /// <summary>
        /// Minimal record for the mapped delayed collector: an event and whether it should be sent.
        /// </summary>
        class Record : IDelayedApplicationEventRecord
        {
            public ApplicationEvents Event { get; set; }
            public bool NeedToSend { get; set; }
        }

        [Fact]
        public void Delayed_collector_with_mapping_sends_only_marked_records_and_refuses_unmapped_events()
        {
            var delayed = new DelayedGAnalyticsCollectorWithMapping(Collector(() => true), _mapping);
            delayed.Add(new Record { Event = ApplicationEvents.FVC_AddVideo, NeedToSend = true });
            delayed.Add(new Record { Event = ApplicationEvents.FAC_Open, NeedToSend = false });
            // An unmapped event is refused at Add, before anything is sent.
            Assert.Throws<NotSupportedException>(() => delayed.Add(new Record { Event = ApplicationEvents.FAC_CrossShow, NeedToSend = true }));
            Assert.Empty(Hits());

            // Only the record with NeedToSend set becomes a hit.
            delayed.SendAll();
            Assert.Equal(new[] { "/collect?v=1&tid=UA-1&cid=client%207&t=event&ec=Videos&ea=Add" }, Hits());
        }

        /// <summary>
        /// Runs the built Examples program under mono with the analytics command, the FVC_AddVideo
        /// event, the server URL and a log option. The path climbs four folders from the test
        /// output to the example build.
        /// </summary>
        static string RunExample(string server, string logOption)
        {
            var exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../examples/bin/Debug/net48/Examples.exe"));
            var info = new ProcessStartInfo("mono", $"\"{exe}\" analytics FVC_AddVideo {server} {logOption}") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                // Reading all output before WaitForExit keeps the child from blocking on a full
                // stdout pipe.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void LogWriterFactory_logs_to_a_file_to_the_console_or_nowhere()
        {
            // The example writes its file log next to its executable. Deleting the log first makes
            // its contents come from this run only.
            var logFile = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../examples/bin/Debug/net48/analyticsLog.txt"));
            File.Delete(logFile);

            RunExample(_server.Url, "-analyticslog=file");
            var logged = File.ReadAllText(logFile);
            // The category in these lines comes from the example program, not from this class's
            // mappings.
            Assert.Contains("GAEvent GAnalyticsCollector: t=event&ec=Premium%20Pack&ea=FVC_AddVideo&sc=start&cd1=Examples", logged);
            Assert.Contains("GAEvent GAnalyticsCollector: sc=end", logged);
            File.Delete(logFile);

            Assert.Contains("GAEvent GAnalyticsCollector: t=event&ec=Premium%20Pack&ea=FVC_AddVideo", RunExample(_server.Url, "-analyticslog=console"));
            // With no option, nothing is logged to the console and no log file appears.
            Assert.DoesNotContain("GAEvent", RunExample(_server.Url, ""));
            Assert.False(File.Exists(logFile));
            // Each of the three runs sends one start event hit and one end hit, six in all,
            // whatever the log option.
            Assert.Equal(6, Hits().Count(h => h.StartsWith("/collect?")));
        }
    }
}
