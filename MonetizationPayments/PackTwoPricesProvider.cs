/*
 * Supplies one-year, unlimited and discount prices plus a discount figure by asking a price
 * extractor for fixed keys. Each key comes with a constructor-supplied default that is used when
 * the extractor has no value.
 */
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    public class PackTwoPricesProvider : IPackTwoPricesProviderWithDiscount
    {
        /// <summary>
        /// These key strings must match the keys in the price data; with LegacyPriceExtractor, a
        /// renamed or missing key silently falls back to the defaults.
        /// </summary>
        private const string UnlimitedPriceKey = "Unlimited";
        private const string OneYearPriceKey = "OneYear";
        private const string Discount = "Discount";
        private const string DiscountPrice = "DiscountPrice";

        private readonly decimal _defaultOneYearPrice;
        private readonly decimal _defaultUnlimitedPrice;
        private readonly decimal _defaultDiscountPrice;
        private readonly int _defaultDiscount;
        private readonly IPriceExtractor _priceExtractor;

        public PackTwoPricesProvider(
            IPriceExtractor priceExtractor,
            decimal defaultOneYearPrice,
            decimal defaultUnlimitedPrice,
            decimal defaultDiscountPrice,
            int defaultDiscount)
        {
            _defaultOneYearPrice = defaultOneYearPrice;
            _defaultUnlimitedPrice = defaultUnlimitedPrice;
            _defaultDiscountPrice = defaultDiscountPrice;
            _defaultDiscount = defaultDiscount;
            _priceExtractor = priceExtractor;
        }

        public decimal GetUnlimitedPrice()
        {
            return _priceExtractor.GetValue(UnlimitedPriceKey, _defaultUnlimitedPrice);
        }

        public decimal GetOneYearPrice()
        {
            return _priceExtractor.GetValue(OneYearPriceKey, _defaultOneYearPrice);
        }

        public decimal GetDiscountPrice()
        {
            return _priceExtractor.GetValue(DiscountPrice, _defaultDiscountPrice);
        }

        /// <summary>
        /// The int overload is chosen because _defaultDiscount is an int, so Discount is read as an
        /// integer rather than a decimal.
        /// </summary>
        public int GetDiscount()
        {
            return _priceExtractor.GetValue(Discount, _defaultDiscount);
        }
    }
}
