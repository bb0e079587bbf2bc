/*
 * Asks a payments server for a payment link by filling a URL template. The template takes the
 * price, country, encoded analytics session data, product id and currency, plus an optional
 * discount and first-period terms. The environment picks the production or staging template. If
 * the request fails for any reason, the link comes from the injected URI provider instead.
 * Analytics then records that fallback and the innermost error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using Analytics;
using Analytics.Events.FVC;
using Common.Tools;
using Common.Tools.Web;
using Monetization.Payments.DefaultPaymentUriProviders;

namespace Monetization.Payments
{
    public class ServerSuppliedPayPalPayment : WebPayment
    {
        /// <summary>
        /// Settable static templates with five positional slots, in this order: price, country,
        /// custom data, product name and currency. Because they are static, a change affects every
        /// instance.
        /// </summary>
        public static string UrlBase { get; set; } = "https://payments.dravoto.com/api/PaymentUrl?api_version=2&price={0}&country={1}&custom={2}&product_name={3}&currency={4}";
        public static string UrlBaseStaging { get; set; } = "https://staging-payments.dravoto.com/api/PaymentUrl?api_version=2&price={0}&country={1}&custom={2}&product_name={3}&currency={4}";

        private readonly string _productId;
        private readonly decimal _paymentAmount;
        private readonly string _cultureInfo;
        private readonly IEnvironmentProvider _environmentProvider;
        private readonly IAnalytics _analytics;
        private readonly HttpClient _httpClient;
        private readonly string _currency;
        private readonly IUriProvider _uriProvider;
        private readonly double _discountAmount;
        /// <summary>
        /// Null when built with the shorter constructor. When set, it replaces the price and adds
        /// the first-period parameters.
        /// </summary>
        private readonly PayPalAdvancedSubscriptionModel _advancedSubscription;

        public ServerSuppliedPayPalPayment(string productId, decimal paymentAmount, string cultureInfo, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IEnvironmentProvider environmentProvider, IAnalytics analytics, HttpClient httpClient, string currency, IUriProvider uriProvider, PayPalAdvancedSubscriptionModel advancedSubscription, double discountAmount = 0) : this(productId, paymentAmount, cultureInfo, webPaymentAnalyticsSender, environmentProvider, analytics, httpClient, currency, uriProvider, discountAmount)
        {
            _advancedSubscription = advancedSubscription;
        }

        public ServerSuppliedPayPalPayment(string productId, decimal paymentAmount, string cultureInfo, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IEnvironmentProvider environmentProvider, IAnalytics analytics, HttpClient httpClient, string currency, IUriProvider uriProvider, double discountAmount = 0):base(webPaymentAnalyticsSender)
        {
            // The session id starts empty. Whatever value it holds when GenerateLink runs is what
            // goes into the custom field.
            AnalyticSessionGuid = Guid.Empty;
            _productId = productId;
            _paymentAmount = paymentAmount;
            _cultureInfo = cultureInfo;
            _environmentProvider = environmentProvider;
            _analytics = analytics;
            _httpClient = httpClient;
            _currency = currency;
            _uriProvider = uriProvider;
            _discountAmount = discountAmount;
        }

        /// <summary>
        /// Two culture-derived codes are rewritten before sending: UK becomes UA and DA becomes DK.
        /// Other codes pass through unchanged.
        /// </summary>
        private readonly Dictionary<string, string> _convertToPayPalCountryCodes = new Dictionary<string, string>{{"UK", "UA"}, {"DA", "DK"}};
        public override string GenerateLink()
        {
            var url = _environmentProvider.GetEnvironment() == ApplicationEnvironment.Production ? UrlBase : UrlBaseStaging;

            // For example, culture en-GB yields GB, which the map leaves unchanged, while a bare
            // uk yields UK, which maps to UA.
            var country = ConvertToPayPalCountry(ExtractCountryCode(_cultureInfo));
            var custom = ObjectToBase64EncodedJsonSerializator.Serialize(
                    new { AnalyticSessionGuid = AnalyticSessionGuid.ToString()}
                    );

            var paymentAmount = _paymentAmount;
            if (_advancedSubscription != null)
            {
                // With subscription terms, the template price is the after-payment price, and the
                // first payment price goes in a separate parameter.
                paymentAmount = _advancedSubscription.AfterPaymentPrice;
            }
            
            // The price uses the invariant culture, so the decimal point is always a dot. Custom
            // data and product id are URL-encoded, while country and currency are inserted as
            // given.
            var uri = String.Format(url, paymentAmount.ToString(CultureInfo.InvariantCulture), country, HttpUtility.UrlEncode(custom), HttpUtility.UrlEncode(_productId), _currency);

            if (_discountAmount > 0)
            {
                uri += string.Format("&discount_amount={0}", _discountAmount.ToString(CultureInfo.InvariantCulture));
            }

            if (_advancedSubscription != null)
            {
                uri += string.Format("&first_payment_price={0}&first_period_length={1}&first_period_time_unit={2}", _advancedSubscription.FirstPaymentPrice.ToString(CultureInfo.InvariantCulture), _advancedSubscription.FirstPeriodLength, _advancedSubscription.FirstPeriodTimeUnit);
            }

            var paymentUrl = string.Empty;
            try
            {
                // The server's response body is taken as the link. A null client is replaced by a
                // new HttpClient with ProgramIdentificatorHandler for this call.
                paymentUrl = (_httpClient ?? new HttpClient(new ProgramIdentificatorHandler())).GetStringAsync(uri).Result;
            }
            catch (Exception exception)
            {
                var queryParameters = new PaymentQueryParametersModel();
                // The fallback provider gets an empty parameter model, so it has to produce a link
                // without price, product or referrer.
                paymentUrl = _uriProvider.ProvideUri(queryParameters).AbsoluteUri;
                _analytics?.HandleEvent(new DefaultPaypalPaymentLinkGeneratedEvent());
                SendRequestErrorEvent(exception);
            }

            return paymentUrl;
        }

        /// <summary>
        /// Walks to the innermost exception and reports its web status, its socket error code, or
        /// its message.
        /// </summary>
        private void SendRequestErrorEvent(Exception exception)
        {
            var innerException = exception;
            // Failures raised through .Result arrive wrapped, for example in an
            // AggregateException, so the chain is followed to its end to reach the real cause.
            while(innerException.InnerException != null)
            {
                innerException = innerException.InnerException;
            }

            if (innerException != null)
            {
                switch (innerException)
                {
                    case WebException webException:
                        _analytics?.HandleEvent(new PaymentUrlRequestErrorEvent(webException.Status.ToString()));
                        break;
                    case System.Net.Sockets.SocketException socketException:
                        _analytics?.HandleEvent(new PaymentUrlRequestErrorEvent(socketException.SocketErrorCode.ToString()));
                        break;
                    default:
                        _analytics?.HandleEvent(new PaymentUrlRequestErrorEvent(innerException.Message));
                        break;
                }
            }
            else
            {
                _analytics?.HandleEvent(new PaymentUrlRequestErrorEvent(innerException.Message));
            }
        }

        /// <summary>
        /// Null or unmapped codes are returned unchanged, including the null produced by a culture
        /// without a region.
        /// </summary>
        private string ConvertToPayPalCountry(string twoLettersCountryCode)
        {
            if (twoLettersCountryCode == null || !_convertToPayPalCountryCodes.ContainsKey(twoLettersCountryCode))
            {
                return twoLettersCountryCode;
            }

            return
                _convertToPayPalCountryCodes[twoLettersCountryCode];
        }

        /// <summary>
        /// Two-letter names are uppercased. Longer names must contain a dash followed by two
        /// capital letters: fr-FR gives FR, while zh-Hans gives null.
        /// </summary>
        private string ExtractCountryCode(string cultureName)
        {
            if (string.IsNullOrEmpty(cultureName))
                return null;

            if (cultureName.Length > 2)
            {
                var match = Regex.Match(cultureName, @"-([A-Z]{2})");
                if (match.Success)
                    return match.Groups[1].Value;
                return null;
            }

            return cultureName.ToUpperInvariant();
        }
    }
}
