/*
 * Builds a store checkout URL from a base address and a product path, plus a query. The query
 * holds the price in cents, an optional referrer, a currency flag and an optional coupon. Both
 * constructors are private, so instances come only from the three static factories. The factories
 * differ in base address, and only CreatePayment can carry a coupon.
 */
using System;
using System.Text;
using Common.Tools;

namespace Monetization.Payments
{
    public class FastSpringPayment : WebPayment
    {
        private readonly string _urlEnd;
        private readonly decimal _price;
        private readonly string _userGuid;
        private readonly string _currencyCode;
        private readonly string _url;
        private readonly string _coupon;

        /// <summary>
        /// Chains to the full constructor with a null coupon; the one-step and test-store factories
        /// use this path.
        /// </summary>
        private FastSpringPayment(string urlBase, string urlEnd, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, decimal price, string userGuid, string currencyCode)
            : this(urlBase, urlEnd, webPaymentAnalyticsSender, price, userGuid, currencyCode, null)
        {
        }

        private FastSpringPayment(string urlBase, string urlEnd, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, decimal price, string userGuid, string currencyCode, string coupon)
            : base(webPaymentAnalyticsSender)
        {
            _url = urlBase;
            _urlEnd = urlEnd;
            _price = price;
            _userGuid = userGuid;
            _currencyCode = currencyCode;
            _coupon = coupon;
        }

        private const string OneStepUrlBase = @"https://sites.fastspring.com/obsania/checkout/";

        private const string TwoStepUrlBase = @"https://sites.fastspring.com/obsania/product/";

        private const string TwoStepUrlTestStoreBase = @"https://sites.fastspring.com/obsaniatest/product/";

        public static FastSpringPayment CreateOneStepPayment(string urlEnd, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, decimal price, string userGuid, string currencyCode = "USD")
        {
            return new FastSpringPayment(OneStepUrlBase, urlEnd, webPaymentAnalyticsSender, price, userGuid, currencyCode);
        }

        public static FastSpringPayment CreatePayment(string urlEnd, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, decimal price, string userGuid, string currencyCode = "USD", string coupon = null)
        {
            return new FastSpringPayment(TwoStepUrlBase, urlEnd, webPaymentAnalyticsSender, price, userGuid, currencyCode, coupon);
        }

        public static FastSpringPayment CreateTwoStepTestStorePayment(string urlEnd, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, decimal price, string userGuid, string currencyCode = "USD")
        {
            return new FastSpringPayment(TwoStepUrlTestStoreBase, urlEnd, webPaymentAnalyticsSender, price, userGuid, currencyCode);
        }

        public override string GenerateLink()
        {
            // Rounds to two places (to even on a tie), then scales: 12.345 gives 12.34 and then
            // 1234. Above int.MaxValue cents, Convert.ToInt32 throws OverflowException.
            var priceInCents = Convert.ToInt32(Math.Round(Convert.ToDecimal(_price), 2) * 100);

            var sb = new StringBuilder(_url + _urlEnd);
            sb.Append("?");
            // The price goes inside a single tags parameter, which the EUR branch below extends
            // with a comma-separated second entry.
            sb.Append($@"tags=total={priceInCents}");
            
            if(_currencyCode == "EUR")
                sb.Append($@",total_eur={priceInCents}");

            // The user GUID only decides whether a referrer is added; the value sent is the
            // analytics session id, not the user GUID.
            if (!string.IsNullOrEmpty(_userGuid))
            {
                var analyticModel = new AnalyticModel<string>(AnalyticSessionGuid.ToString());
                var serializedJsonBase64 = ObjectToBase64EncodedJsonSerializator.Serialize(analyticModel);
                sb.Append($@"&referrer={serializedJsonBase64}");
            }
            
            // Only an exact "EUR" adds a currency parameter; "USD", any other code or a lowercase
            // "eur" leaves it out.
            if (_currencyCode == "EUR")
                sb.Append($@"&currency={_currencyCode}");

            // Null, empty or whitespace coupons are left out.
            if (!string.IsNullOrWhiteSpace(_coupon))
                sb.Append($@"&coupon={_coupon}");

            return sb.ToString();
        }
    }
}
