/*
 * The business half of FoundlingOfferFeatureProvider: the lifetime list with a highlighted
 * BusinessPackFeature put in front, as OfferFeatureProvider builds its business lists.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    using Monetization.Payments;
    using Resources = Monetization.Resources.Monetization;

    public partial class FoundlingOfferFeatureProvider
    {
        private List<PackFeature> ProvideBusinessFeatures(OfferwallTunnel offerwallTunnel)
        {
            var features = ProvideLifetimeFeatures(offerwallTunnel);
            features.Insert(0, new PackFeature() {FeatureText = Resources.BusinessPackFeature, IsHighlighted = true});
            return features;
        }
    }
}
