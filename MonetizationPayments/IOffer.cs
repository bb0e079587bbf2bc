/*
 * Describes a priced offer. It exposes base, previous and total prices, the discount, product,
 * pack, type, currency, coupon and bundled extra items.
 */
using System;

namespace Monetization.Payments
{
    public interface IOffer
    {
        decimal TotalPrice { get; }
        decimal PreviousPrice { get; }
        decimal Price { get; }
        decimal DiscountAmount { get; }
        Products Product { get; }
        PackType Pack { get; }
        OfferType Type { get; }
        Currency Currency { get; }
        string Coupon { get; }
        IAdditionalOfferItem[] AdditionalItems { get; }
    }
}
