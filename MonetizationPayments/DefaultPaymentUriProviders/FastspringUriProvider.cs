/*
 * Builds a storefront link by appending the product name to an injected base path. It adds tags, a
 * referrer and, for euro offers, a currency parameter. The currency comes from the injected
 * provider on each call. Because the query is joined by hand, each value is encoded before
 * joining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Tools;
using System.Web;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    public class FastspringUriProvider : IUriProvider
    {
        private readonly IOfferCurrencyProvider _currencyProvider;
        private readonly Uri _baseUri;

        public FastspringUriProvider(IOfferCurrencyProvider currencyProvider, Uri baseUri)
        {
            _currencyProvider = currencyProvider;
            _baseUri = baseUri;
        }

        public Uri ProvideUri(PaymentQueryParametersModel queryParameters)
        {
            var currency = _currencyProvider.GetCurrency();
            var queryParameterValues = new Dictionary<string, string>
            {
                ["tags"] = $"total={queryParameters.Price}"
            };
            // For euro offers the same price is tagged twice. For example, price 9.99 gives tags
            // total=9.99,total_eur=9.99 before encoding.
            if (currency == Currency.Euro)
            {
                queryParameterValues["tags"] += $",total_eur={queryParameters.Price}";
            }
            if (!string.IsNullOrEmpty(queryParameters.Referrer))
            {
                queryParameterValues["referrer"] = HttpUtility.UrlEncode(queryParameters.Referrer);
            }
            if (currency == Currency.Euro)
            {
                queryParameterValues.Add("currency", currency.ToCurrencyCode());
            }
            // The tag string is encoded last, after any euro part is appended, so its = and , are
            // escaped and cannot break the hand-built query.
            queryParameterValues["tags"] = HttpUtility.UrlEncode(queryParameterValues["tags"]);
            var query = CreateQueryString(queryParameterValues);
            var builder = new UriBuilder(_baseUri)
            {
                Path = System.IO.Path.Combine(_baseUri.LocalPath, queryParameters.ProductName),
                Query = query
            };
            
            return builder.Uri;
        }

        private string CreateQueryString(Dictionary<string, string> queryDict)
        {
            return string.Join("&", queryDict.Select(s => $"{s.Key}={s.Value}"));
        }
    }
}
