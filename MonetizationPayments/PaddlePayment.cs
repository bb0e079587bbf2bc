/*
 * Gets a checkout link by calling a payment-link service over HTTP, at the production or staging
 * address depending on the current environment. The request carries the product id, user country,
 * UI language and a Base64 referrer made from the analytics session id. Both subscription prices
 * are added when a subscription is set. A failed, empty or throwing request falls back to a link
 * from the URI provider, tagged with the same referrer, and reports an analytics event. The call
 * blocks until the response arrives.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Analytics;
using Analytics.Events.FVC;
using Common.Services;
using Common.Tools;
using Common.Tools.Web;
using Monetization.Payments.DefaultPaymentUriProviders;
using Newtonsoft.Json;
using HttpClient = System.Net.Http.HttpClient;

namespace Monetization.Payments
{
    public class PaddlePayment : WebPayment
    {
        private readonly IEnvironmentProvider _environmentProvider;
        private readonly string _productId;
        private readonly string _userCountry;
        private readonly IUriProvider _uriProvider;
        private readonly IAnalytics _analytics;
        private readonly HttpClient _httpClient;
        private readonly IAdvancedSubscription _advancedSubscription;
        private string _referrer;

        /// <summary>
        /// Static and settable, so a change affects every instance; GenerateLink reads the matching
        /// one on each call.
        /// </summary>
        public static Uri ProductionUri { get; set; } = new Uri("https://paddlepayments.example");
        public static Uri StagingUri { get; set; } = new Uri("https://staging-paddlepayments.example");

        public PaddlePayment(IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IEnvironmentProvider environmentProvider, string productId, string userCountry, IUriProvider uriProvider, IAnalytics analytics, HttpClient httpClient, IAdvancedSubscription advancedSubscription) :
            base(webPaymentAnalyticsSender)
        {
            _environmentProvider = environmentProvider;
            _productId = productId;
            _userCountry = userCountry;
            _uriProvider = uriProvider;
            _analytics = analytics;
            _httpClient = httpClient;
            _advancedSubscription = advancedSubscription;
        }

        public override string GenerateLink()
        {
            var paddleMicroservicePart = "api/v1/PaymentUrl";
            var paddleMicroserviceUri = _environmentProvider.GetEnvironment() == ApplicationEnvironment.Production
                ? ProductionUri
                : StagingUri;
            // The path is appended with no separator, so the base Uri's text must end with '/'; a
            // root-only Uri such as either default prints with one.
            var url = $"{paddleMicroserviceUri}{paddleMicroservicePart}";
            
            var cultureInfo = (CultureInfo) CultureInfo.InvariantCulture.Clone();
            cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
            
            var referrerJson = JsonConvert.SerializeObject(new AnalyticModel<string>(AnalyticSessionGuid.ToString()));
            var referrerByteArray = Encoding.UTF8.GetBytes(referrerJson);
            _referrer = Convert.ToBase64String(referrerByteArray);
            
            var language = LanguageMapper.ResolveLanguage(CultureInfo.CurrentUICulture);

            url +=
                $"?ProductId={_productId}&UserCountry={_userCountry}&UserLanguage={language}&CustomParameter={_referrer}";
            
            // Prices use invariant formatting, so 9.5 is sent as "9.5" whatever the user's
            // culture.
            if (_advancedSubscription != null)
                url += $"&PriceAmount={_advancedSubscription.FirstPeriodPrice.ToString(NumberFormatInfo.InvariantInfo)}&RecurringPriceAmount={_advancedSubscription.NextPeriodPrice.ToString(NumberFormatInfo.InvariantInfo)}";
            
            try
            {
                // Uses the injected client, or a new one with ProgramIdentificatorHandler when
                // none was given. Result blocks and wraps failures in AggregateException.
                var response = (_httpClient ?? new HttpClient(new ProgramIdentificatorHandler())).GetAsync(url).Result;
                
                if (response.IsSuccessStatusCode)
                {
                    var result = response.Content.ReadAsStringAsync().Result;
                    if(!string.IsNullOrWhiteSpace(result))
                        return result;
                }
                
                // A non-success status and a blank body both fall back to the default link.
                return GenerateDefaultPaymentUrl(_referrer);
            }
            catch (Exception exception)
            {
                SendRequestErrorEvent(exception);
                return GenerateDefaultPaymentUrl(_referrer); 
            }
        }

        /// <summary>
        /// The referrer is joined with '&amp;', so the provided URI is taken to already hold a
        /// query string. A blank referrer returns the URI unchanged.
        /// </summary>
        private string GenerateDefaultPaymentUrl(string referrer = null)
        {
            _analytics?.HandleEvent(new DefaultPaddlePaymentLinkGeneratedEvent());
            var url = _uriProvider.ProvideUri(new PaymentQueryParametersModel()).AbsoluteUri;
            return string.IsNullOrWhiteSpace(referrer)
                ? url
                : $"{url}&passthrough={referrer}";
        }

        private void SendRequestErrorEvent(Exception exception)
        {
            var exceptionToAnalyze = exception;
            // Unwraps to the innermost exception. So when Result throws an AggregateException
            // whose deepest cause is a SocketException, the socket error code is what gets
            // reported.
            while (exceptionToAnalyze.InnerException != null)
                exceptionToAnalyze = exceptionToAnalyze.InnerException;

            switch (exceptionToAnalyze)
            {
                case WebException webException:
                    _analytics?.HandleEvent(new PaymentUrlRequestErrorEvent(webException.Status.ToString()));
                    return;
                case SocketException socketException:
                    _analytics?.HandleEvent(new PaymentUrlRequestErrorEvent(socketException.SocketErrorCode.ToString()));
                    return;
            }
            // Any other exception type reports its message.
            _analytics?.HandleEvent(new PaymentUrlRequestErrorEvent(exceptionToAnalyze.Message));
        }
    }
}
