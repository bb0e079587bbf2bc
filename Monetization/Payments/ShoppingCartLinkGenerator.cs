/*
 * Builds a shopping cart checkout link from the offer's total price, canonical product id,
 * country, a per-product discount and the cart extra data, all passed into a new
 * ShoppingCartPayment. The payment gets the session id before it generates the link. The cart data
 * provider is called for every link, so its texts match the offer being paid.
 */
using Common;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services.TextProviders.InApp;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.ShoppingCart;
using Newtonsoft.Json.Linq;
using SplitTesting;
using SplitTesting.Tests;
using Toggling;

namespace Monetization.Payments
{
	public class ShoppingCartLinkGenerator : ILinkGenerator
	{
		private readonly string _country;
		private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
		private readonly IUriProvider _uriProvider;
		private readonly IShoppingCartAdditionalDataProvider _shoppingCartAdditionalDataProvider;

		public ShoppingCartLinkGenerator(string country, 
			IWebPaymentAnalyticsSender webPaymentAnalyticsSender, 
			IUriProvider uriProvider, 
			IShoppingCartAdditionalDataProvider shoppingCartAdditionalDataProvider)
		{
			_country = country;
			_webPaymentAnalyticsSender = webPaymentAnalyticsSender;
			_uriProvider = uriProvider;
			_shoppingCartAdditionalDataProvider = shoppingCartAdditionalDataProvider;
		}

		public string GenerateLinkFor(IPaymentInfo paymentInfo)
		{
			var product = paymentInfo.Offer.Product;
			var payment = new ShoppingCartPayment(_webPaymentAnalyticsSender,
				paymentInfo.Offer.TotalPrice,
				_uriProvider,
				OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(product),
				_country,
				GetDiscountAmountForProduct(paymentInfo.Offer.Product),
				_shoppingCartAdditionalDataProvider.Provide(paymentInfo));

			payment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);
			return payment.GenerateLink();
		}

		/// <summary>
		/// Only MegaPackOneYear gets a discount amount of 19; every other product passes zero.
		/// </summary>
		private decimal GetDiscountAmountForProduct(Products product)
		{
			return product == Products.MegaPackOneYear ? 19 : 0;
		}
	}
}
