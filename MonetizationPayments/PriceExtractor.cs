/*
 * Parses a JSON price document with three pack sections and keeps the key-to-value map for one
 * pack type. Numbers are parsed as decimal, so prices keep their exact digits. Lookups convert the
 * stored token to the requested type. They fall back to the caller's default when there is no
 * document, no section, no key, or a format error.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Monetization.Payments
{
    public class PriceExtractor:IPriceExtractor
    {
        /// <summary>
        /// Stays null when the JSON is null, parses to null, or lacks the chosen section; lookups
        /// then return their defaults.
        /// </summary>
        private readonly Dictionary<string, JToken> _packPrice;

        public PriceExtractor(string pricesJson, PackType packType)
        {
            if(pricesJson==null)
                return;

            var settings = new JsonSerializerSettings {FloatParseHandling = FloatParseHandling.Decimal};
            var prices = JsonConvert.DeserializeObject<VariantPrices>(pricesJson, settings);

            if (prices == null)
            {
                return;
            }

            switch (packType)
            {
                case PackType.KingLevel:
                    _packPrice = prices.KingLevel;
                    break;
                case PackType.SuperSale:
                    _packPrice = prices.SuperSale;
                    break;
                case PackType.Mega:
                    _packPrice = prices.Mega;
                    break;
                default:
                    // Only a non-null document reaches this switch; any pack type other than the
                    // three sections then throws.
                    throw new System.ArgumentOutOfRangeException();
            }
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
            T value;

            if (_packPrice != null && _packPrice.TryGetValue(priceKey, out JToken price))
            {
                try
                {
                    // Value<T> converts the token to T. A FormatException yields the default,
                    // while other conversion errors propagate to the caller.
                    value = price.Value<T>();
                }
                catch (System.FormatException)
                {
                    value = defaultValue;
                }
            }
            else
            {
                return defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Mirrors the JSON's three top-level sections; a missing section deserialises as null.
        /// </summary>
        private class VariantPrices
        {
            public Dictionary<string, JToken> Mega { get; set; }
            public Dictionary<string, JToken> KingLevel { get; set; }
            public Dictionary<string, JToken> SuperSale { get; set; }
        }
    }
}
