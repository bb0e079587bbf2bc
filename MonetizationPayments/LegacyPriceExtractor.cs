/*
 * Reads per-country prices from a JSON document whose top-level keys are comma-separated country
 * lists, falling back to an "all_others" entry and then to the caller's default. The JSON is
 * parsed again on every GetValue call, and the int, decimal and string overloads all funnel into
 * one generic lookup.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Monetization.Payments
{
    public class LegacyPriceExtractor : IPriceExtractor
    {
        private readonly string _pricesJson;
        private readonly string _country;
        private readonly string _packName;

        public LegacyPriceExtractor(string pricesJson, string country, string packName)
        {
            _pricesJson = pricesJson;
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

        /// <summary>
        /// Example: with {"US,CA": {"Gold": {"OneYear": 29.99}}}, country "ca" and pack "Gold", key
        /// "OneYear" returns 29.99 because country matching ignores case.
        /// </summary>
        private T GetValue<T>(string priceKey, T defaultValue)
        {
            if (string.IsNullOrWhiteSpace(_pricesJson))
            {
                return defaultValue;
            }

            var reader = new JsonTextReader(new StringReader(_pricesJson))
            {
                FloatParseHandling = FloatParseHandling.Decimal
            };

            var rObj = JObject.Load(reader);

            foreach (var prop in rObj.Properties())
            {
                var countryCodes = prop.Name.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // The first property whose list contains the country decides the result; if that
                // entry lacks the pack or key, the default is returned and all_others is not
                // consulted.
                if (countryCodes.Contains(_country, StringComparer.InvariantCultureIgnoreCase))
                {
                    var value = prop.Value[_packName]?[priceKey];
                    return value != null ? value.Value<T>() : defaultValue;
                }
            }

            var defaultToken = rObj["all_others"]?[_packName]?[priceKey];
            return defaultToken == null ? defaultValue : defaultToken.Value<T>();
        }
    }
}
