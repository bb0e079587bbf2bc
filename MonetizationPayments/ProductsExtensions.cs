/*
 * Classifies products as sale items and builds analytics labels. Two specific products get a
 * prefix on the pack label.
 */
namespace Monetization.Payments
{
    public static class ProductsExtensions
    {
        /// <summary>
        /// True only for the seven listed sale products; any other value, including enum members
        /// added later, gives false.
        /// </summary>
        public static bool IsSaleProduct(this Products product)
        {
            switch (product)
            {
                case Products.MegaPackEverywhereSale:
                case Products.WebPackSale:
                case Products.GoldPackSale:
                case Products.RemoveBrandingPackSale:
                case Products.SubtitlesPackSale:
                case Products.SuperSpeedPackSale:
                case Products.Mp3PackSale:
                    return true;
                default:
                    return false;
            }
        }

        public static string ToUserBehaviorAnalyticsString(this Products product, PackType packType)
        {
            // Only these two products get a prefix. For example, MegaPackEverywhereSale gives
            // "Giraffe " followed by the pack's own label.
            switch (product)
            {
                case Products.MegaPackEverywhereSale: return $"Giraffe {packType.ToUserBehaviorAnalyticsString()}";
                case Products.MegaPackEverywhereExitOffer: return $"Exit Offer {packType.ToUserBehaviorAnalyticsString()}";
                default:
                    return packType.ToUserBehaviorAnalyticsString();                    
            }
        }
    }
}
