/*
 * Plain holder of a first-period price and a recurring price, both freely settable.
 */
namespace Monetization.Payments
{
    public class PaddleAdvancedSubscription : IAdvancedSubscription
    {
        public decimal FirstPeriodPrice { get; set; }
        public decimal NextPeriodPrice { get; set; }
    }
}
