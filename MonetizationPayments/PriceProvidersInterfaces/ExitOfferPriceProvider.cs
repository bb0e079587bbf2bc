/*
 * Returns the unlimited price that the extractor reads under one key. It returns 19 when no
 * extractor is set or the key is missing.
 */
using Common.Attributes;

namespace Monetization.Payments.PriceProvidersInterfaces
{
    [FVDAttribute]
    public class ExitOfferPriceProvider: IUnlimitedPriceProvider
    {
        private const string UnlimitedPriceKey = "UnlimitedPrice";
        private static readonly decimal DefaultPrice = 19m;
        private readonly IPriceExtractor _priceExtractor;

        public ExitOfferPriceProvider(IPriceExtractor priceExtractor)
        {
            _priceExtractor = priceExtractor;
        }
        
        public ExitOfferPriceProvider()
        { }

        public decimal GetUnlimitedPrice()
        {
            // The null-conditional operator makes this a decimal?, which is null only when the
            // parameterless constructor was used.
            var priceExtractedValue = _priceExtractor?.GetValue(UnlimitedPriceKey, DefaultPrice);
            if (priceExtractedValue == null)
            {
                return DefaultPrice;
            }
            return (decimal)priceExtractedValue;
        }
    }
}
