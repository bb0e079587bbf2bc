/*
 * Builds a one-step FastSpring link for two audio converter products, passing the offer's total
 * price, its currency code and the session id. The session id is given both as a string argument
 * and as the session guid. Products.Unknown throws InvalidOperationException, and any other unlisted
 * product throws ArgumentOutOfRangeException.
 */
using System;
using Common.Tools;
using Monetization.Payments;

namespace Monetization.Payments
{
	public class FacFastSpringLinkGenerator : ILinkGenerator
	{
		public string GenerateLinkFor(IPaymentInfo paymentInfo)
		{
			var fastSpringPayment = FastSpringPayment.CreateOneStepPayment(GetProductId(paymentInfo.Offer.Product), null,
				paymentInfo.Offer.TotalPrice, paymentInfo.PaymentSessionId.ToString(), paymentInfo.Offer.Currency.ToCurrencyCode());
			fastSpringPayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);
			return fastSpringPayment.GenerateLink();
		}

		private static string GetProductId(Products product)
		{
			switch (product)
			{
				case Products.InfinitePackUnlimited:
					return "dravotoaudioconverterinfinitepackunlimited";
				case Products.InfinitePackOneYear:
					return "dravotoaudioconverterinfinitepack1year";
				case Products.Unknown:
					throw new InvalidOperationException("Unknown product");
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
