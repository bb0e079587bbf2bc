/*
 * Immutable offer description whose TotalPrice is the base price plus every additional item's
 * price minus the discount.
 */
using System;
using System.Linq;

namespace Monetization.Payments
{
    public class Offer : IOffer
    {
        public Offer(decimal price, Products product, PackType pack, OfferType type, Currency currency = Currency.Usd, string coupon = null, decimal previousPrice = 0, IAdditionalOfferItem[] additionalItems = null, decimal discountAmount = 0)
        {
            Price = price;
            PreviousPrice = previousPrice;
            Product = product;
            Pack = pack;
            Type = type;
            Currency = currency;
            Coupon = coupon;
            // Null additional items become an empty array, so TotalPrice and callers can enumerate
            // without null checks.
            AdditionalItems = additionalItems ?? new IAdditionalOfferItem[0];
            DiscountAmount = discountAmount;
        }

        /// <summary>
        /// Example: Price 30, items priced 5 and 10, DiscountAmount 6 gives 30 + 15 - 6 = 39; the
        /// sum is recomputed on each read.
        /// </summary>
        public decimal TotalPrice => Price + AdditionalItems.Sum(i => i.Price) - DiscountAmount;
        public decimal PreviousPrice { get; }
        public decimal Price { get; }
        public decimal DiscountAmount { get; }
        public Products Product { get; }
        public PackType Pack { get; }
        public OfferType Type { get; }
        public Currency Currency { get; }
        public string Coupon { get; }
        public IAdditionalOfferItem[] AdditionalItems { get; }
    }
}
