using System;
using Common.Tools.License;
using Monetization.Packs;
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
