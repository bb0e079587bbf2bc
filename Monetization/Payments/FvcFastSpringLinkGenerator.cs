/*
 * Builds a direct contextual commerce link through the injected address provider, using the
 * offer's total price, the canonical id of its product and the country. The session id is set
 * before GenerateLink.
 */
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;

namespace Monetization.Payments
{
	public class FvcFastSpringLinkGenerator : ILinkGenerator
	{
		private readonly string _country;
		private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
		private readonly IUriProvider _contextualCommerceUriProvider;

		public FvcFastSpringLinkGenerator(string country,
			IWebPaymentAnalyticsSender webPaymentAnalyticsSender, 
			IUriProvider contextualCommerceUriProvider)
		{
			_country = country;
			_webPaymentAnalyticsSender = webPaymentAnalyticsSender;
			_contextualCommerceUriProvider = contextualCommerceUriProvider;
		}

		public string GenerateLinkFor(IPaymentInfo paymentInfo)
		{
			var product = paymentInfo.Offer.Product;
			var payment = new DirectContextualCommercePayment(_webPaymentAnalyticsSender,
				paymentInfo.Offer.TotalPrice,
				_contextualCommerceUriProvider,
				OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(product),
				_country,
				GetDiscountAmountForProduct(paymentInfo.Offer.Product));

			payment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);
			return payment.GenerateLink();
		}

		/// <summary>
		/// MegaPackOneYear gets a discount amount of 19; all other products pass zero.
		/// </summary>
		private decimal GetDiscountAmountForProduct(Products product)
		{
			return product == Products.MegaPackOneYear ? 19 : 0;
		}
	}
}
