/*
 * Holds one extra offer as an immutable record of product, offer type and price. The constructor
 * sets each value once, and each is exposed read-only.
 */
using System;

namespace Monetization.Payments
{
    public class AdditionalOfferItem : IAdditionalOfferItem
    {
        public AdditionalOfferItem(Products product, OfferType type, Decimal price)
        {
            Product = product;
            Type = type;
            Price = price;
        }

        public Products Product { get; }
        public OfferType Type { get; }
        public Decimal Price { get; }
    }
}
