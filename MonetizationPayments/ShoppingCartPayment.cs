/*
 * Builds a cart payment link by formatting the price and discount and serialising the analytics
 * session id as the referrer. These go to an injected URI provider together with the product, the
 * country and pre-serialised extra data. The extra and final-state objects are serialised once at
 * construction. The referrer is rebuilt on each GenerateLink call.
 */
using System;
using System.Globalization;
using Common.Tools;
using Common.Tools.Web;
using Monetization.Payments.DefaultPaymentUriProviders;
using Newtonsoft.Json;

namespace Monetization.Payments
{
    public class ShoppingCartPayment : WebPayment
    {
        private readonly decimal _paymentAmount;
        /// <summary>
        /// Not readonly because it is recomputed from the current session id on every link
        /// generation.
        /// </summary>
        private string _referrer;
        private readonly string _productName;
        private readonly string _country;
        private readonly decimal _discountAmount;
        private readonly string _additionalData;
        private readonly string _finalStateData;

        private readonly IUriProvider _uriProvider;

        public ShoppingCartPayment(IWebPaymentAnalyticsSender webPaymentAnalyticsSender, decimal paymentAmount, IUriProvider uriProvider, string productName, string country, decimal discountAmount=0, object additionalData = null, object finalStateData = null) : base(webPaymentAnalyticsSender)
        {
            _paymentAmount = paymentAmount;
            _uriProvider = uriProvider;
            _productName = productName;
            _country = country;
            _discountAmount = discountAmount;
            _additionalData = ConvertToBase64Json(additionalData);
            _finalStateData = ConvertToBase64Json(finalStateData);
        }

        public override string GenerateLink()
        {
            // Both amounts are rounded to two places with the default to-even midpoint rule; for
            // example, 4.125 becomes 4.12.
            var paymentAmount = Math.Round(Convert.ToDecimal(_paymentAmount, CultureInfo.InvariantCulture), 2);
            var discountAmount = Math.Round(Convert.ToDecimal(_discountAmount, CultureInfo.InvariantCulture), 2);

            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ".";

            // The 0.## format drops trailing zeros, so 10.50 gives 10.5 and 10.00 gives 10.
            var price = paymentAmount.ToString("0.##",culture);
            // A zero discount becomes an empty string rather than 0.
            var discountAmountString = discountAmount == decimal.Zero ? ""
                : discountAmount.ToString("0.##", culture);

            _referrer = ConvertToBase64Json(new { AnalyticSessionGuid = AnalyticSessionGuid.ToString() });

            var queryParameters = new PaymentQueryParametersModel
            {
                Price = price,
                DiscountAmount = discountAmountString,
                Referrer = _referrer,
                ProductName = _productName,
                Country = _country,
                FinalStateData = _finalStateData,
                AdditionalData = _additionalData
            };

            // What is actually sent depends on the provider; the cart provider, for instance, uses
            // only product name, referrer and additional data.
            return _uriProvider.ProvideUri(queryParameters).AbsoluteUri;
        }

        private static string ConvertToBase64Json(object additionalData)
        {
            return ObjectToBase64EncodedJsonSerializator.Serialize(additionalData);
        }
    }
}
