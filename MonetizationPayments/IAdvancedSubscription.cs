/*
 * Subscription pricing with a separate first-period price and a later per-period price.
 */
namespace Monetization.Payments
{
    public interface IAdvancedSubscription
    {
        decimal FirstPeriodPrice { get; }
        decimal NextPeriodPrice { get; }
    }
}
