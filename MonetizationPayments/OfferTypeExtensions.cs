/*
 * Classifies offer types into unlimited and subscription groups and maps each one to two analytics
 * spellings. One is a PascalCase name for user-behavior events; the other is a snake_case name for
 * other analytics. Both mappings throw ArgumentOutOfRangeException for any value without a case,
 * so a new OfferType member needs a case in each switch.
 */
using System;

namespace Monetization.Payments
{
    public static class OfferTypeExtensions
    {
        /// <summary>
        /// True for Unlimited and OneYear only; lifetime variants such as LifetimeStandard are not
        /// counted.
        /// </summary>
        public static bool IsUnlimited(this OfferType offerType)
        {
            return offerType == OfferType.Unlimited || offerType == OfferType.OneYear;
        }

        /// <summary>
        /// Only the week, month and six-month subscriptions count; Subscription20Percent and the
        /// Lifetime subscription types return false.
        /// </summary>
        public static bool IsSubscription(this OfferType offerType)
        {
            return offerType == OfferType.SubscriptionWeek || offerType == OfferType.SubscriptionMonth || offerType == OfferType.SubscriptionSixMonths;
        }

        /// <summary>
        /// Names mostly equal the enum member names; FastSpringSystem passes this value in its
        /// browser-checkout event.
        /// </summary>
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
                    // The output drops the plural: SubscriptionSixMonths becomes
                    // SubscriptionSixMonth, so consumers must match this spelling rather than the
                    // enum name.
                    return "SubscriptionSixMonth";
                case OfferType.SubscriptionWeek:
                    return "SubscriptionWeek";
                case OfferType.Business:
                    return "Business";
                case OfferType.Trial:
                    return "Trial";
                case OfferType.ClickToTrialOneDollar:
                    return "ClickToTrialOneDollar";
                case OfferType.Subscription20Percent:
                    return "Subscription20Percent";
                case OfferType.EducationalDiscount:
                    return "EducationalDiscount";
                case OfferType.LifetimeSoftbounceTrial:
                    return "LifetimeSoftbounceTrial";
                case OfferType.LifetimeSoftbounceTrialSix:
                    return "LifetimeSoftbounceTrialSix";
                case OfferType.LifetimeSubscription:
                    return "LifetimeSubscription";
                case OfferType.LifetimeSubscriptionSix:
                    return "LifetimeSubscriptionSix";
                case OfferType.LifetimeStandard:
                    return "LifetimeStandard";
                case OfferType.LifetimeIntroductory:
                    return "LifetimeIntroductory";
                case OfferType.LifetimeBusinessSix:
                    return "LifetimeBusinessSix";
                // Any other value, including an undefined integer cast to OfferType, throws
                // instead of returning a fallback string.
                default:
                    throw new ArgumentOutOfRangeException("offerType", offerType, null);
            }
        }

        /// <summary>
        /// Most snake_case names follow the enum name, but the three subscription lengths are named
        /// by duration instead.
        /// </summary>
        public static string ToAnalyticsString(this OfferType offerType)
        {
            switch (offerType)
            {
                case OfferType.OneYear:
                    return "one_year";
                case OfferType.Unlimited:
                    return "unlimited";
                // SubscriptionMonth maps to one_month and SubscriptionWeek to one_week, not to
                // names derived from the enum.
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
                case OfferType.ClickToTrialOneDollar:
                    return "click_to_trial_one_dollar";
                case OfferType.Subscription20Percent:
                    return "subscription_20_percent";
                case OfferType.EducationalDiscount:
                    return "educational_discount";
                case OfferType.LifetimeSoftbounceTrial:
                    return "lifetime_softbounce_trial";
                case OfferType.LifetimeSoftbounceTrialSix:
                    return "lifetime_softbounce_trial_six";
                case OfferType.LifetimeSubscription:
                    return "lifetime_subscription";
                case OfferType.LifetimeSubscriptionSix:
                    return "lifetime_subscription_six";
                case OfferType.LifetimeStandard:
                    return "lifetime_standard";
                case OfferType.LifetimeIntroductory:
                    return "lifetime_introductory";
                case OfferType.LifetimeBusinessSix:
                    return "lifetime_business_six";
                default:
                    throw new ArgumentOutOfRangeException("offerType", offerType, null);
            }
        }
    }
}
