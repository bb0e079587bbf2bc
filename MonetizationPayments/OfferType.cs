/*
 * Lists offer kinds with implicit values from 0, so OneYear is the default. Inserting a member
 * shifts every later value; for example, Trial is currently 5.
 */
namespace Monetization.Payments
{
    public enum OfferType
    {
        OneYear,
        Unlimited,
        SubscriptionWeek,
        SubscriptionMonth,
        SubscriptionSixMonths,
        Trial,
        Business,
        ClickToTrialOneDollar,
        Subscription20Percent,
        EducationalDiscount,
        LifetimeSoftbounceTrial,
        LifetimeSoftbounceTrialSix,
        LifetimeSubscription,
        LifetimeSubscriptionSix,
        LifetimeStandard,
        LifetimeIntroductory,
        LifetimeBusinessSix
    }
}
