/*
 * An extra offer item; SubscriptionOffer adds its price into the total.
 */
using System;

namespace Monetization.Payments
{
    public interface IAdditionalOfferItem
    {
        Products Product { get; }
        OfferType Type { get; }
        decimal Price { get; }
    }
}
