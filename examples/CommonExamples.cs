/*
 * Registers three console commands: a URI check, a printout of every build toggle and incomplete
 * feature, and a split test run. The split test command wires SplitTestingService to a key=value
 * file, an empty remote experiment list and System.Random. As a result, each test is rolled from
 * its default distribution on the first run and reloaded from the file on later runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Tools.Utils;
using SplitTesting;
using SplitTesting.Tests;
using Toggling;
using Toggling.Experiments;

namespace Examples
{
    public static partial class Program
    {
        static void RegisterCommonExamples()
        {
            // checkuri <uri>: CommonTools' UriChecker on an https uri with an int id parameter
            Commands["checkuri"] = args =>
                Console.WriteLine(UriChecker.CheckUri(args[0]).IsHttps().HasParam("id", With.IntValue()));

            // toggles: the value of each toggle in this build
            Commands["toggles"] = args =>
            {
                Console.WriteLine($"FoundlingBuildConfigToggle={Configuration.IsEnabled<FoundlingBuildConfigToggle>()}");
                Console.WriteLine($"DownloadEnabledBuildConfigToggle={Configuration.IsEnabled<DownloadEnabledBuildConfigToggle>()}");
                Console.WriteLine($"FreeFvcConfigToggle={Configuration.IsEnabled<FreeFvcConfigToggle>()}");
                Console.WriteLine($"PaddleEmergencyFeature={IncompleteFeatures.IsEnabled<PaddleEmergencyFeature>()}");
                Console.WriteLine($"PlaylistsDownloadFeature={IncompleteFeatures.IsEnabled<PlaylistsDownloadFeature>()}");
            };

            // splittests <storage-file>: rolls the split tests once, keeps the groups in the file
            Commands["splittests"] = args =>
            {
                var service = new SplitTestingService(new FileVariantStorage(args[0]), new NoRemoteExperiments(), new SystemRandom());
                // Fires only for tests with no group stored yet, so a second run against the same
                // file prints no rolled lines.
                service.SplitTestRolledFirstTime += t => Console.WriteLine($"rolled {t.Identifier}");
                // AddSplitTest throws once Initialize has run, so every test is added before the
                // Initialize call.
                service.AddSplitTest<BusinessOfferSplitTest>();
                service.AddSplitTest<WebOfferSplitTest>();
                service.AddSplitTest<LinkFieldFoundlingSplitTest>();
                service.AddSplitTest<SpeedUpFoundlingSplitTest>();
                service.Initialize();
                SplitTests.InitWith(service);
                Console.WriteLine($"BusinessOffer={SplitTests.GetSplitTestGroupFor<BusinessOfferSplitTest>()}");
                Console.WriteLine($"WebOffer={SplitTests.GetSplitTestGroupFor<WebOfferSplitTest>()}");
                Console.WriteLine($"LinkFieldFoundling={SplitTests.GetSplitTestGroupFor<LinkFieldFoundlingSplitTest>()}");
                Console.WriteLine($"SpeedUpFoundling={SplitTests.GetSplitTestGroupFor<SpeedUpFoundlingSplitTest>()}");
            };
        }

        /// <summary>
        /// Keeps each key as one key=value line in the file and rereads the whole file on every
        /// call, so nothing is cached between calls.
        /// </summary>
        class FileVariantStorage : IVariantStorage
        {
            readonly string _path;
            public FileVariantStorage(string path) { _path = path; }

            /// <summary>
            /// A missing file reads as empty. A line without '=' makes p[1] throw, a value
            /// containing '=' is cut at that sign, and a repeated key makes ToDictionary throw.
            /// </summary>
            Dictionary<string, string> Read() => File.Exists(_path)
                ? File.ReadAllLines(_path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();

            public void Save(string key, string value)
            {
                var values = Read();
                values[key] = value;
                // Rewrites the whole file with the merged values.
                File.WriteAllLines(_path, values.Select(p => p.Key + "=" + p.Value));
            }

            /// <summary>
            /// Load throws KeyNotFoundException for an absent key; the service calls ValueExists
            /// before Load.
            /// </summary>
            public string Load(string key) => Read()[key];
            public bool ValueExists(string key) => Read().ContainsKey(key);
        }

        /// <summary>
        /// Returns no distributions, so no group is ever forced and each new test falls back to its
        /// default distribution.
        /// </summary>
        class NoRemoteExperiments : IRemoteExperimentsProvider<IExperimentVariantsData>
        {
            public IList<IExperimentDistributionData<IExperimentVariantsData>> GetDistributions(params string[] experimentNames)
                => new List<IExperimentDistributionData<IExperimentVariantsData>>();
        }

        class SystemRandom : IRandom
        {
            readonly Random _random = new Random();
            public int Next(int min, int max) => _random.Next(min, max);
        }
    }
}
