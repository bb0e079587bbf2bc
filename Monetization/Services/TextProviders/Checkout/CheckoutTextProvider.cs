/*
 * Holds one shared provider per checkout kind, built once on first use. The last three are
 * separate instances of the same all-features provider.
 */
namespace Monetization.Services.TextProviders.Checkout
{
    public static class CheckoutTextProvider
    {
        public static ICheckoutTextProvider OneWeekTrial { get; } = new OneWeekTrialTextProvider();
        public static ICheckoutTextProvider MonthSubscription { get; } = new AllFeaturesCheckoutTextProvider();
        public static ICheckoutTextProvider Lifetime { get; } = new AllFeaturesCheckoutTextProvider();
        public static ICheckoutTextProvider Business { get; } = new AllFeaturesCheckoutTextProvider();
    }
}
