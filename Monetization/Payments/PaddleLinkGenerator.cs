/*
 * Builds a Paddle checkout link for an offer. It picks the production or sandbox checkout address
 * from the environment, maps the offer's product to its canonical id and attaches subscription
 * pricing for the mega pack subscription products. A new PaddlePayment is made on each call, and
 * it gets the session id before GenerateLink produces the final link.
 */
using System;
using System.Net.Http;
using Analytics;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
	public class PaddleLinkGenerator : ILinkGenerator
	{
		private readonly string _country;
		private readonly string _defaultProductionUriString = "https://pay.paddle.com/checkout/599767?quantity_variable=0";
		private readonly string _defaultStagingUriString = "https://sandbox-pay.paddle.com/checkout/1677?quantity_variable=0";
		private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
		private readonly IEnvironmentProvider _environmentProvider;
		private readonly IAnalytics _analytics;
		private readonly HttpClient _httpClient;
		private readonly ISubscriptionPricesProvider _pricesProvider;
		
		public PaddleLinkGenerator(string country, IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
			IEnvironmentProvider environmentProvider, IAnalytics analytics, HttpClient httpClient,
			ISubscriptionPricesProvider pricesProvider)
		{
			_country = country;
			_webPaymentAnalyticsSender = webPaymentAnalyticsSender;
			_environmentProvider = environmentProvider;
			_analytics = analytics;
			_httpClient = httpClient;
			_pricesProvider = pricesProvider;
		}

		public string GenerateLinkFor(IPaymentInfo paymentInfo)
		{
			// The environment is read on every call, so a switch between production and staging
			// takes effect on the next link.
			var uriProvider = new DefaultUriProvider(new Uri(_environmentProvider.GetEnvironment() == ApplicationEnvironment.Production ? _defaultProductionUriString : _defaultStagingUriString));
			var product = paymentInfo.Offer.Product;

			var advancedSubscription = GetAdvancedSubscription(paymentInfo);

			var payment = new PaddlePayment(
				_webPaymentAnalyticsSender,
				_environmentProvider,
				OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(product),
				_country,
				uriProvider,
				_analytics,
				_httpClient,
				advancedSubscription);

			payment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);
			return payment.GenerateLink();
		}

		/// <summary>
		/// Only the three mega pack subscription products get pricing. For MegaPackOneMonth the
		/// first period costs the initial short price and later periods the regular short price,
		/// and so does the trial. Any other
		/// product yields null, which is passed to PaddlePayment as is.
		/// </summary>
		private IAdvancedSubscription GetAdvancedSubscription(IPaymentInfo paymentInfo)
		{
			switch (paymentInfo.Offer.Product)
			{
				case Products.MegaPackOneMonthSubscription:
					return new PaddleAdvancedSubscription
					{
						FirstPeriodPrice = _pricesProvider.GetInitialShortPeriodPrice(),
						NextPeriodPrice = _pricesProvider.GetShortPeriodPrice()
					};
				case Products.MegaPackOneMonthTrial:
					return new PaddleAdvancedSubscription
					{
						FirstPeriodPrice = _pricesProvider.GetInitialShortPeriodPrice(),
						NextPeriodPrice = _pricesProvider.GetShortPeriodPrice()
					};
				case Products.MegaPackSixMonthsSubscription:
					return new PaddleAdvancedSubscription
					{
						FirstPeriodPrice = _pricesProvider.GetInitialLongPeriodPrice(),
						NextPeriodPrice = _pricesProvider.GetLongPeriodPrice()
					};
				default:
					return null;
			}
		}
	}
}
