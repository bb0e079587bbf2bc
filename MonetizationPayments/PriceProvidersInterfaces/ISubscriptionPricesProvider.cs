/*
 * Supplies the same four values for both short and long subscription periods: an initial price, a
 * price, an integer length and a string unit. It also supplies single unlimited and business
 * prices. The business getter is tagged with an attribute naming BusinessOfferSplitTest, which is
 * why both SplitTesting namespaces are imported.
 */
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ISubscriptionPricesProvider
    {
        decimal GetInitialShortPeriodPrice();

        decimal GetShortPeriodPrice();

        int GetShortPeriodLength();

        string GetShortPeriodUnit();

        decimal GetInitialLongPeriodPrice();

        decimal GetLongPeriodPrice();

        int GetLongPeriodLength();

        string GetLongPeriodUnit();

        decimal GetUnlimitedPeriodPrice();

        [ShouldBeRemovedWithExperiment(typeof(BusinessOfferSplitTest))]
        decimal GetBusinessPrice();
    }
}
