/*
 * An immutable subscription offer that rejects non-subscription types and defaults missing extra
 * items to an empty array. It derives its total and per-month prices from the stored values.
 */
using System;
using System.Linq;

namespace Monetization.Payments
{
    public class SubscriptionOffer : IOffer
    {
        public SubscriptionOffer(decimal price, Products product, PackType pack, OfferType type, 
            Currency currency = Currency.Usd, string coupon = null, decimal previousPrice = 0,
            decimal renewalPrice = 0, IAdditionalOfferItem[] additionalItems = null, decimal discountAmount = 0)
        {
            // Only the week, month and six-month subscription types pass; any other type throws
            // ArgumentException.
            if(type != OfferType.SubscriptionWeek && type != OfferType.SubscriptionMonth && type != OfferType.SubscriptionSixMonths)
            {
                throw new ArgumentException("Only subscription offer types are supported");
            }
            Price = price;
            PreviousPrice = previousPrice;
            Product = product;
            Pack = pack;
            Type = type;
            Currency = currency;
            Coupon = coupon;
            RenewalPrice = renewalPrice;
            // An empty array keeps the sum in TotalPrice valid when no items are given.
            AdditionalItems = additionalItems ?? new IAdditionalOfferItem[0];
            DiscountAmount = discountAmount;
        }

        /// <summary>
        /// Recomputed on each read as base price plus item prices minus discount; for example, 10 +
        /// 2 + 3 - 1 gives 14.
        /// </summary>
        public decimal TotalPrice => Price + AdditionalItems.Sum(i=>i.Price) - DiscountAmount;
        public decimal RenewalPrice { get; }
        public decimal PreviousPrice { get; }
        public decimal Price { get; }
        public decimal DiscountAmount { get; }
        /// <summary>
        /// Divides by the duration in months; for example, a six-month price of 30 gives 5 per
        /// month.
        /// </summary>
        public decimal PerMonthPrice => Price / GetSubscriptionDurationInMonths();
        public Products Product { get; }
        public PackType Pack { get; }
        public OfferType Type { get; }
        public Currency Currency { get; }
        public string Coupon { get; }
        public IAdditionalOfferItem[] AdditionalItems { get; }

        private int GetSubscriptionDurationInMonths()
        {
            switch (Type)
            {
                case OfferType.SubscriptionWeek:
                    return 1;
                case OfferType.SubscriptionMonth:
                    return 1;
                case OfferType.SubscriptionSixMonths:
                    return 6;
                default:
                    // Unreachable for constructed offers, since the constructor already limits
                    // Type to the three handled cases.
                    throw new ArgumentException("Unsupported offer type");
            }
        }
    }
}
