/*
 * Always supplies OfferDesign.Default; no input or state changes it.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public class DefaultOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign() => OfferDesign.Default;
    }
}
