/*
 * Builds a checkout link for one product from three parts: the price and discount as invariant
 * decimal text, and the analytics session id encoded as a Base64 referrer. These go, with the
 * product name and country, to an injected URI provider. GenerateLink does all the work; the
 * constructors only store values, and each call overwrites the referrer field.
 */
using System;
using System.Globalization;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using Newtonsoft.Json;
using Encoding = System.Text.Encoding;

namespace Monetization.Payments
{
    public class DirectContextualCommercePayment : WebPayment
    {
        private readonly decimal _paymentAmount;
        private string _referrer;

        private readonly string _productName;
        private readonly string _country;
        private readonly decimal _discountAmount;

        private readonly IUriProvider _uriProvider;

        /// <summary>
        /// Leaves the amount and discount at zero and the country null, so GenerateLink then sends
        /// a price of "0", an empty discount and no country.
        /// </summary>
        public DirectContextualCommercePayment(IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IUriProvider uriProvider, string productName) :
            base(webPaymentAnalyticsSender)
        {
            _uriProvider = uriProvider;
            _productName = productName;
        }
        
        public DirectContextualCommercePayment(IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            decimal paymentAmount, IUriProvider uriProvider, string productName, string country, decimal discountAmount = 0)
            : base(webPaymentAnalyticsSender)
        {
            _paymentAmount = paymentAmount;
            _uriProvider = uriProvider;
            _productName = productName;
            _country = country;
            _discountAmount = discountAmount;
        }

        public override string GenerateLink()
        {
            // Rounds to two places with the default to-even rule, so 1.005 becomes 1.00 and is
            // later printed as "1".
            var positiveDecimal = Math.Round(Convert.ToDecimal(_paymentAmount, CultureInfo.InvariantCulture), 2);
            var positiveDiscountDecimal = Math.Round(Convert.ToDecimal(_discountAmount, CultureInfo.InvariantCulture), 2);
            
            var cultureInfo = (CultureInfo) CultureInfo.InvariantCulture.Clone();
            cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
            // "0.##" drops trailing zeros: 19.90 gives "19.9" and 20.00 gives "20".
            var priceString = positiveDecimal.ToString("0.##", cultureInfo);
            // A zero discount is sent as an empty string rather than "0".
            var discountAmount = positiveDiscountDecimal == decimal.Zero ? "" : positiveDiscountDecimal.ToString("0.##", cultureInfo);
            
            // The session id is serialized to JSON, taken as UTF-8 bytes and then Base64-encoded.
            var referrerJson = JsonConvert.SerializeObject(new AnalyticModel<string>(AnalyticSessionGuid.ToString()));
            var referrerByteArray = Encoding.UTF8.GetBytes(referrerJson);
            _referrer = Convert.ToBase64String(referrerByteArray);
            
            var queryParams = new PaymentQueryParametersModel
            {
                Price = priceString,
                DiscountAmount = discountAmount,
                Referrer = _referrer,
                ProductName = _productName,
                Country = _country,
            };
            
            return _uriProvider.ProvideUri(queryParams).AbsoluteUri;
        }
    }
}
