using System;
using System.Net;
using System.Net.Http;
using Common.Tools;
using Common.Tools.Crashes;
using DataCollection;
using DataCollection.Services;

namespace Examples
{
    public static partial class Program
    {
        const string StandIn = "http://127.0.0.1:8642/";

        static void RegisterDataCollectionExamples()
        {
            // collect: runs the data collection against the stand-in server (stubs/StandInServer, started with
            // its telemetry-config.json) and prints what the stand-in kept
            Commands["collect"] = args =>
            {
                BigDataConfigUriProvider.ReleaseBaseUri = StandIn.TrimEnd('/');
                new BigDataCollectionRunner(new BigDataConfigUriProvider(new ProductionEnvironment()), new Guid("6c1e52f0-27a8-4a53-9d2e-0f5d0b8c1a77"), true).Run();
                PrintRecorded();
            };

            // crash <message>: sends a crash report to the stand-in server and prints what it kept
            Commands["crash"] = args =>
            {
                CrashSender.ProductionReportsUrl = StandIn + "reports.php";
                new CrashSender(new HttpClient(), "example-user", "Examples", "1.0", new ProductionEnvironment()).Send(new Exception(args[0]));
                PrintRecorded();
            };
        }

        static void PrintRecorded()
        {
            using (var client = new WebClient())
                Console.WriteLine(client.DownloadString(StandIn + "recorded"));
        }

        class ProductionEnvironment : IEnvironmentProvider
        {
            public ApplicationEnvironment GetEnvironment() => ApplicationEnvironment.Production;
        }
    }
}
