/*
 * Builds a checkout-popup link on a fixed host chosen by environment. The link carries the test
 * flag, product name, referrer and final-state data as a form-encoded query.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Common.Tools;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    public class CheckoutPopupUriProvider : IUriProvider
    {
        private readonly bool _isTestMode;
        private readonly Uri _baseUri;

        public CheckoutPopupUriProvider(IEnvironmentProvider environmentProvider)
        {
            // Any environment other than Production counts as test mode. Both the host and the
            // isTestMode query value follow from this one flag.
            _isTestMode = environmentProvider.GetEnvironment() != ApplicationEnvironment.Production;
            _baseUri = _isTestMode ? new Uri("http://staging-direct.dravoto.com") : new Uri("https://direct.dravoto.com");
        }

        public Uri ProvideUri(PaymentQueryParametersModel queryParameters)
        {
            var paymentAppArguments = new Dictionary<string, string>
            {
                { "isTestMode", _isTestMode.ToString()},
                { "productName", queryParameters.ProductName },
                { "referrer", queryParameters.Referrer },
                { "finalStateData", queryParameters.FinalStateData }
            };
            var queryPath = "/FastSpringCheckoutPopup";
            // Form encoding escapes each value, so spaces become + and an & or = inside a referrer
            // cannot split the query. bool.ToString gives True or False.
            var fullQueryString = new FormUrlEncodedContent(paymentAppArguments).ReadAsStringAsync().Result;

            var builder = new UriBuilder(_baseUri)
            {
                Path = queryPath,
                Query = fullQueryString
            };

            return builder.Uri;
        }
    }
}
