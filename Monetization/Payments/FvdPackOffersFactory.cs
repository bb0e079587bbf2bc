/*
 * Builds the three premium pack offers in a fixed order: a one-month and a six-month subscription
 * priced from the short and long period prices, then an unlimited one-time offer. The currency is
 * read once in the constructor and reused for every offer, so this instance never sees a later
 * currency change.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
	public class FvdPackOffersFactory : IFvdPackOffersFactory
	{
		private readonly Currency _currency;

		public FvdPackOffersFactory(
			IOfferCurrencyProvider offerCurrencyProvider)
		{
			_currency = offerCurrencyProvider.GetCurrency();
		}

		public IEnumerable<IOffer> GetPremiumPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
		{
			var fvdPremiumPackOneMonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetShortPeriodPrice(), Products.Dravoto89_SubscriptionPremium_1Month, PackType.Premium,  OfferType.SubscriptionMonth, _currency);
			var fvdPremiumPackSixMonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetLongPeriodPrice(), Products.Dravoto89_SubscriptionPremium_6Months, PackType.Premium,  OfferType.SubscriptionSixMonths, _currency);
			var fvdPremiumPackUnlimited = new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.FsCtxUnlimitedPremium, PackType.Premium,  OfferType.Unlimited, _currency);

			return new IOffer[] {fvdPremiumPackOneMonthOffer, fvdPremiumPackSixMonthOffer, fvdPremiumPackUnlimited};
		}
	}
}
