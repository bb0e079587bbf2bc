/*
 * Builds payment links on a host chosen by environment and picks one of two pages. The FV
 * application type gets the contextual-commerce page; every other type gets the checkout popup.
 * The contextual-commerce link carries country, price, product name and referrer. The popup link
 * carries the test-mode flag, product name and referrer instead. Both are form-encoded queries on
 * the same base host.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Common;
using Common.Tools;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    public class DirectContextualCommerceUriProvider : IUriProvider
    {
        private readonly bool _isTestMode;
        private readonly Uri _baseUri;
        /// <summary>
        /// Left at the enum's default value when the one-argument constructor is used. ProvideUri
        /// compares it against FV to choose the page.
        /// </summary>
        private readonly ApplicationType _applicationName;

        public DirectContextualCommerceUriProvider(IEnvironmentProvider environmentProvider)
        {
            _isTestMode = environmentProvider.GetEnvironment() != ApplicationEnvironment.Production;
            _baseUri = _isTestMode ? new Uri("http://staging-direct.dravoto.com") : new Uri("https://direct.dravoto.com");
        }
        
        public DirectContextualCommerceUriProvider(IEnvironmentProvider environmentProvider, ApplicationType appName)
        :this(environmentProvider)
        {
            _applicationName = appName;
        }

        public Uri ProvideUri(PaymentQueryParametersModel queryParameters)
        {
            // Only FV takes the contextual-commerce page; every other application type gets the
            // popup checkout.
            if (_applicationName == ApplicationType.FV)
            { 
                return ProvideContextualCommerceUri(queryParameters);
            }
            
            return ProvidePopupCheckoutUri(queryParameters);
        }

        private Uri ProvideContextualCommerceUri(PaymentQueryParametersModel queryParameters)
        {
            var paymentAppArguments = new Dictionary<string, string>
            {
                { "country", queryParameters.Country },
                { "price", queryParameters.Price },
                { "productName", queryParameters.ProductName },
                { "referrer", queryParameters.Referrer }
            };
            var queryPath = "/ContextualCommerce";
            var fullQueryString = new FormUrlEncodedContent(paymentAppArguments).ReadAsStringAsync().Result;

            var builder = new UriBuilder(_baseUri)
            {
                Path = queryPath,
                Query = fullQueryString
            };

            return builder.Uri;
        }

        private Uri ProvidePopupCheckoutUri(PaymentQueryParametersModel queryParameters)
        {
            // Unlike the contextual-commerce link, this one sends no country or price and adds the
            // isTestMode flag.
            var paymentAppArguments = new Dictionary<string, string>
            {
                { "isTestMode", _isTestMode.ToString()},
                { "productName", queryParameters.ProductName },
                { "referrer", queryParameters.Referrer }
            };
            var queryPath = "/FastSpringCheckoutPopup";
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
