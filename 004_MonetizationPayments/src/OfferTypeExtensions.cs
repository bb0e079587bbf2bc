using System;

namespace Monetization.Payments
{
    public static class OfferTypeExtensions
    {
        public static bool IsUnlimited(this OfferType offerType)
        {
            return offerType == OfferType.Unlimited || offerType == OfferType.OneYear;
        }

        public static bool IsSubscription(this OfferType offerType)
        {
            return offerType == OfferType.SubscriptionWeek || offerType == OfferType.SubscriptionMonth || offerType == OfferType.SubscriptionSixMonths;
        }

        public static string ToUserBehaviorAnalyticsString(this OfferType offerType)
        {
            switch (offerType)
            {
                case OfferType.OneYear:
                    return "OneYear";
                case OfferType.Unlimited:
                    return "Unlimited";
                case OfferType.SubscriptionMonth:
                    return "SubscriptionMonth";
                case OfferType.SubscriptionSixMonths:
                    return "SubscriptionSixMonth";
                case OfferType.SubscriptionWeek:
                    return "SubscriptionWeek";
                case OfferType.Business:
                    return "Business";
                case OfferType.Trial:
                    return "Trial";
                default:
                    throw new ArgumentOutOfRangeException("offerType", offerType, null);
            }
        }

        public static string ToAnalyticsString(this OfferType offerType)
        {
            switch (offerType)
            {
                case OfferType.OneYear:
                    return "one_year";
                case OfferType.Unlimited:
                    return "unlimited";
                case OfferType.SubscriptionMonth:
                    return "one_month";
                case OfferType.SubscriptionSixMonths:
                    return "six_months";
                case OfferType.SubscriptionWeek:
                    return "one_week";
                case OfferType.Business:
                    return "business";
                case OfferType.Trial:
                    return "trial";
                default:
                    throw new ArgumentOutOfRangeException("offerType", offerType, null);
            }
        }
    }
}
