using System.Collections.Generic;
using Monetization.Payments;

namespace Monetization.Services.TextProviders.PackFeatures
{
    // The feature lines shown for an offer kind in a tunnel.
    public interface IOfferFeatureProvider
    {
        List<PackFeature> Provide(OfferType offerType, OfferwallTunnel offerwallTunnel);
    }
}
