/*
 * Supplies crossed-out decimal prices for short, long, unlimited and business periods. The
 * business getter carries an attribute naming BusinessOfferSplitTest, which is why both
 * SplitTesting namespaces are imported.
 */
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ICrossedOutSubscriptionPricesProvider
    {
        decimal GetCrossedOutShortPeriodPrice();

        decimal GetCrossedOutLongPeriodPrice();

        decimal GetCrossedOutUnlimitedPeriodPrice();

        [ShouldBeRemovedWithExperiment(typeof(BusinessOfferSplitTest))]
        decimal GetCrossedOutBusinessPrice();
    }
}
