/*
 * Pairs an extra-features title with a list of PackFeature items.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public interface IPackFeaturesTextProvider
    {
        string ExtraFeaturesTitle { get; }
        List<PackFeature> PackFeatures { get; }
    }
}
