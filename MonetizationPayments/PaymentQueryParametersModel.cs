/*
 * Plain settable string fields for payment query parameters, with price and discount already held
 * as strings.
 */
namespace Monetization.Payments
{
    public class PaymentQueryParametersModel
    {
        public string ProductName { get; set; }
        public string Price { get; set; }
        public string Referrer { get; set; }

        public string Country { get; set; }

        public string DiscountAmount { get; set; }

        public string AdditionalData { get; set; }
        public string FinalStateData { get; set; }
    }
}
