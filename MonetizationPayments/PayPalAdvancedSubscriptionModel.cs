/*
 * Holds a PayPal subscription with a first period, its length, unit and price, and the price that
 * applies after it.
 */
namespace Monetization.Payments
{
    public class PayPalAdvancedSubscriptionModel
    {
        public decimal FirstPaymentPrice { get; set; }
        public int FirstPeriodLength { get; set; }
        public string FirstPeriodTimeUnit { get; set; }

        public decimal AfterPaymentPrice { get; set; }
    }
}
