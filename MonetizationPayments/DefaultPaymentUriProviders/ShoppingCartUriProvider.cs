/*
 * Builds a cart link on a host chosen by environment, with the test flag, product name, referrer
 * and additional data as a form-encoded query. A feature toggle switches the path from the cart
 * page to an alternative checkout popup and leaves the query unchanged.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Common.Tools;
using Toggling;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    public class ShoppingCartUriProvider : IUriProvider
    {
        private readonly bool _isTestMode;
        private readonly Uri _baseUri;   
        
        public ShoppingCartUriProvider(IEnvironmentProvider environmentProvider)
        {
            _isTestMode = environmentProvider.GetEnvironment() != ApplicationEnvironment.Production;
            _baseUri = _isTestMode ? new Uri("http://staging-direct.dravoto.com") : new Uri("https://direct.dravoto.com");
        }

        public Uri ProvideUri(PaymentQueryParametersModel queryParameters)
        {
            // Price, country and discount are not sent; this page receives only these four values.
            var paymentAppArguments = new Dictionary<string, string>
            {
                { "isTestMode", _isTestMode.ToString()},
                { "productName", queryParameters.ProductName },
                { "referrer", queryParameters.Referrer },
                { "additionalData", queryParameters.AdditionalData }
            };

            var queryPath = "/ShoppingCart";
            // The toggle is checked on each call rather than in the constructor. Only the path
            // changes; the query arguments stay the same.
            if (IncompleteFeatures.IsEnabled<PaddleEmergencyFeature>())
            {
                queryPath = "/PaddleCheckoutPopup";
            }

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
