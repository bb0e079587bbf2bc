/*
 * Reads a price setting from remote JSON in three steps: the entry for the user's country, then
 * the pack, then the key. Top-level property names are comma-separated country lists, with
 * "all_others" used when none lists the country. A missing JSON, pack or key yields the caller's
 * default. The three public overloads only fix the value type.
 */
using System;
using System.Linq;
using Common.Tools.AutonomousRemoteSettings;
using Newtonsoft.Json.Linq;

namespace Monetization.Payments
{
    public class LazyPriceExtractor : IPriceExtractor
    {
        private readonly IAutonomousRemoteSettings _remoteSettings;
        private readonly string _country;
        private readonly string _packName;

        public LazyPriceExtractor(IAutonomousRemoteSettings remoteSettings, string country, string packName)
        {
            _remoteSettings = remoteSettings;
            _country = country;
            _packName = packName;
        }

        public int GetValue(string priceKey, int defaultValue)
        {
            return GetValue<int>(priceKey, defaultValue);
        }

        public decimal GetValue(string priceKey, decimal defaultValue)
        {
            return GetValue<decimal>(priceKey, defaultValue);
        }

        public string GetValue(string priceKey, string defaultValue)
        {
            return GetValue<string>(priceKey, defaultValue);
        }

        private T GetValue<T>(string priceKey, T defaultValue)
        {
            // Nothing is cached; each call parses the current settings text again.
            var rawJson = _remoteSettings.Settings;

            if (string.IsNullOrWhiteSpace(rawJson))
                return defaultValue;

            var json = JObject.Parse(rawJson);
            foreach (var property in json.Properties())
            {
                var countries = property.Name.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);

                // Countries match ignoring case, and the first listing property wins. If that
                // property lacks the pack or key, the default is returned without trying
                // "all_others".
                if (countries.Contains(_country, StringComparer.InvariantCultureIgnoreCase))
                {
                    var valueForPack = property.Value[_packName]?[priceKey];
                    return valueForPack != null ? valueForPack.Value<T>() : defaultValue;
                }
            }

            var otherValue = json["all_others"]?[_packName]?[priceKey];
            return otherValue != null ? otherValue.Value<T>() : defaultValue;
        }
    }
}
