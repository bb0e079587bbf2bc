/*
 * Supplies an OfferDesign on request, taking no input to choose it.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public interface IOfferDesignProvider
    {
        OfferDesign GetOfferDesign();
    }
}
