/*
 * The feature lists one shopping cart shows per product kind, as the cart feature providers fill
 * them and the cart text providers read them.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureProviders
{
    public interface IShoppingCartFeatureProvider
    {
        List<string> ProductFeatures { get; }
        List<string> Mp3ProductFeatures { get; }
        List<string> UrlProductFeatures { get; }
        List<string> DvdProductFeatures { get; }
        List<string> SpeedUpProductFeatures { get; }
    }
}
