/*
 * Builds a direct contextual commerce link for the video downloader products. It maps each product
 * to its store id by hand rather than through the canonical mapping, and it always passes a zero
 * discount. The session id is set on the payment before the link is generated.
 */
using System;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;

namespace Monetization.Payments
{
	public class FvdFastSpringContextualCommerceLinkGenerator : ILinkGenerator
	{
		private readonly string _country;
		private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
		private readonly IEnvironmentProvider _environmentProvider;

		public FvdFastSpringContextualCommerceLinkGenerator(string country,
			IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IEnvironmentProvider environmentProvider)
		{
			_country = country;
			_webPaymentAnalyticsSender = webPaymentAnalyticsSender;
			_environmentProvider = environmentProvider;
		}

		public string GenerateLinkFor(IPaymentInfo paymentInfo)
		{
			// A new address provider is built from the environment provider on every call, so the
			// target store follows the current environment.
			IUriProvider uriProvider = new DirectContextualCommerceUriProvider(_environmentProvider);
			var payment = new DirectContextualCommercePayment(_webPaymentAnalyticsSender,
				paymentInfo.Offer.TotalPrice, uriProvider, GetProductId(paymentInfo.Offer.Product), _country, decimal.Zero);

			payment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);
			return payment.GenerateLink();
		}

		private static string GetProductId(Products product)
		{
			// The three sale products share one store id. Products.Unknown throws
			// InvalidOperationException, and any product not listed throws
			// ArgumentOutOfRangeException, so a new product must be added here before it can be
			// sold.
			switch (product)
			{
				case Products.FsCtxPremiumSale:
				case Products.FsCtxPremiumSaleAnnual:
				case Products.FsCtxPremiumSaleExit:
					return "premiumpacksale";
				case Products.FsCtxUnlimitedPremium:
					return "dravotovideodownloaderpremiumpackunlimited";
				case Products.FsCtxAnnualPremium:
					return "dravotovideodownloaderpremiumpack1year";
				case Products.FsCtxUnlimitedPro:
					return "premiumconversionunlimited";
				case Products.FsCtxAnnualPro:
					return "premiumconversion1year";
				case Products.FsCtxUnlimitedBlueRay:
					return "fvdpremiumpackunlimited";
				case Products.FsCtxAnnualBlueRay:
					return "fvdpremiumpack1year";
				case Products.FsCtxEndlessVideo:
					return "fvdpremiumpack";
				case Products.FsCsrtRemoveBranding1Month:
					return "dravotovideodownloaderremovebranding1month";
				case Products.FsCsrtEssentialPremium1Month:
					return "dravotovideodownloaderpremiumpack1month";
				case Products.Dravoto89_SubscriptionPremium_1Month:
					return "fvd-premium-pack-subscription-1-month";
				case Products.Dravoto89_SubscriptionPremium_6Months:
					return "fvd-premium-pack-subscription-6-months";
				case Products.Unknown:
					throw new InvalidOperationException("Unknown product");
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
