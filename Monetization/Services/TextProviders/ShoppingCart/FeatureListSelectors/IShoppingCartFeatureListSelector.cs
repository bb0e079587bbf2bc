/*
 * Picks the feature provider that fills a shopping cart, as the two selectors do and
 * ShoppingCartTextProviderFactory asks them.
 */
using Monetization.Services.TextProviders.ShoppingCart.FeatureProviders;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureListSelectors
{
    public interface IShoppingCartFeatureListSelector
    {
        IShoppingCartFeatureProvider Select();
    }
}
