/*
 * Hands out shopping-cart text providers, creating a new stateless instance on every property
 * read, so no instance is ever shared between callers.
 */
namespace Monetization.Services.TextProviders.ShoppingCart
{
    public class ShoppingCartTextProviderFactory
    {
        public ShoppingCartOneWeekTrialTextProvider OneWeekTrial
        {
            get { return new ShoppingCartOneWeekTrialTextProvider(); }
        }

        public ShoppingCartAllFeaturesTextProvider AllFeatures
        {
            get { return new ShoppingCartAllFeaturesTextProvider(); }
        }
    }
}
