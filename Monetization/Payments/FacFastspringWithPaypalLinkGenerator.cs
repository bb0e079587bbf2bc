/*
 * Builds a two-step FastSpring test-store link for the same two audio converter products, using
 * their separate test-store ids. It passes the offer's total price, currency code and session id,
 * and sets the session guid before generating the link. Products.Unknown throws
 * InvalidOperationException, and any other product throws ArgumentOutOfRangeException.
 */
using System;
using Common.Tools;

namespace Monetization.Payments
{
	public class FacFastspringWithPaypalLinkGenerator : ILinkGenerator
	{
		public string GenerateLinkFor(IPaymentInfo paymentInfo)
		{
			var fastSpringPayment = FastSpringPayment.CreateTwoStepTestStorePayment(GetProductId(paymentInfo.Offer.Product), null,
				paymentInfo.Offer.TotalPrice, paymentInfo.PaymentSessionId.ToString(), paymentInfo.Offer.Currency.ToCurrencyCode());
			fastSpringPayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);
			return fastSpringPayment.GenerateLink();
		}

		private static string GetProductId(Products product)
		{
			switch (product)
			{
				case Products.InfinitePackUnlimited:
					return "dravotoaudioconverterinfinitepackunlimitedppt";
				case Products.InfinitePackOneYear:
					return "dravotoaudioconverterinfinitepack1yearppt";
				case Products.Unknown:
					throw new InvalidOperationException("Unknown product");
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
