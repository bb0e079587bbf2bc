using System;
using Common.Services;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Services.TextProviders.PackFeatures;
using Stubs.License;

namespace Examples
{
    public static partial class Program
    {
        static void RegisterPackExamples()
        {
            // pack <key>: tries to activate the key on a mega pack, through the licence checker stand-in
            // (stubs/License, which refuses every key), and prints the pack's state
            Commands["pack"] = args =>
            {
                var storage = new MemoryLicenseStorage();
                var pack = new MegaPack(storage, new RefusingLicenseChecker());
                pack.Activated += p => Console.WriteLine("activated");
                pack.Activate(args[0]);
                var license = pack.GetLicense();
                Console.WriteLine(pack.IsInstalled ? "installed" : $"{args[0]}: refused by the licence checker");
                Console.WriteLine($"installed: {pack.IsInstalled}, stored key: {storage.Read() ?? "none"}");
                Console.WriteLine($"licence {license.Key ?? "none"}: valid {license.IsKeyValid()}, expired {license.IsKeyExpired()}, " +
                                  $"blacklisted {license.IsKeyBlacklisted()}, on another PC {license.IsKeyActivatedOnAnotherPC()}");
            };

            // features <offer-type> <tunnel>: prints the feature lines of that offer kind on that route, as
            // OfferFeatureProvider gives them with no file-count survey detected; a star marks a highlighted line
            Commands["features"] = args =>
            {
                var provider = new OfferFeatureProvider(new NoFileCountSurvey());
                var features = provider.Provide((OfferType)Enum.Parse(typeof(OfferType), args[0], true),
                    (OfferwallTunnel)Enum.Parse(typeof(OfferwallTunnel), args[1], true));
                foreach (var feature in features)
                    Console.WriteLine((feature.IsHighlighted ? "* " : "  ") + feature.FeatureText);
            };
        }

        class NoFileCountSurvey : IFileCountSurveyDetector
        {
            public bool IsMultipleFilesSurveyDetect() => false;
        }

        class MemoryLicenseStorage : ILicenseStorage
        {
            string _key;
            public string Read() => _key;
            public void Save(string key) => _key = key;
            public void Delete() => _key = null;
        }
    }
}
