/*
 * Registers the analytics console command. The command points the collector's send address at a
 * local server and maps every ApplicationEvents value to an event hit in the PremiumPack category.
 * It then sends the named event, waits for the sending work to finish, and downloads and prints
 * the server's recorded page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using GAnalytics;
using GAnalytics.Common;
using GAnalytics.GAnalytics;
using GAnalytics.Parameters;
using GAnalytics.Parameters.Events;

namespace Examples
{
    public static partial class Program
    {
        static void RegisterAnalyticsExamples()
        {
            // analytics <event> [stand-in-url]: sends the event to the stand-in server (stubs/StandInServer)
            // and prints what it recorded; -analyticslog=console|file logs each hit too
            Commands["analytics"] = args =>
            {
                // The second argument is used as the server address only if it exists and does not
                // start with a dash; otherwise the loopback default is used.
                var server = args.Length > 1 && !args[1].StartsWith("-") ? args[1] : "http://127.0.0.1:8642/";
                GAnalyticsCollector.CollectUri = new Uri(new Uri(server), "collect");
                var mapping = Enum.GetValues(typeof(ApplicationEvents)).Cast<ApplicationEvents>()
                    .ToDictionary(ev => ev, ev => (Func<IParameter>)(() => new EventHit(GATrackingCategories.PremiumPack, ev.ToString())));
                var collector = SessionedGAnalyticsCollector.Create(GATrackingBuckets.FVCPackTrackingID, "example-client",
                    "Examples", "1.0", () => true, mapping, new Dictionary<ApplicationEvents, ParamsFunc>());
                // Enum.Parse throws when args[0] names no ApplicationEvents value.
                collector.Send((ApplicationEvents)Enum.Parse(typeof(ApplicationEvents), args[0]));
                // Waiting first makes the recorded page be read only after the collector's queued
                // work is done.
                GAnalyticsWaiter.Instance.WaitWorkCompleted();
                using (var client = new WebClient())
                    Console.WriteLine(client.DownloadString(new Uri(new Uri(server), "recorded")));
            };
        }
    }
}
