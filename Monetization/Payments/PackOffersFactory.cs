/*
 * Assembles the mega pack everywhere offers from a price provider. Product ids are chosen by split
 * test and toggle state, and crossed-out prices are attached for display. The currency is fixed at
 * construction. The exit offer is built separately, from its own price and discount providers.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;
using SplitTesting;
using SplitTesting.Tests;
using Toggling;

namespace Monetization.Payments
{
	public class PackOffersFactory : IPackOffersFactory
	{
		private readonly Currency _currency;

		public PackOffersFactory(
			IOfferCurrencyProvider offerCurrencyProvider)
		{
			_currency = offerCurrencyProvider.GetCurrency();
		}

		public IEnumerable<IOffer> GetMegaPackEverywhereOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
		{
			// The price provider must also implement ICrossedOutSubscriptionPricesProvider;
			// otherwise this cast throws InvalidCastException before any offer is built.
			var crossedOutPricesProvider = (ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;
			var megaPackUnlimitedProduct = GetMegaPackUnlimited();
			var megaPackTrialProduct = GetMegaPackTrial();
			var megaPackOneMonthProduct = GetMegaPackOneMonth();

			var megaPackUnlimitedOffer = new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), megaPackUnlimitedProduct, PackType.Mega, OfferType.Unlimited, _currency, null, crossedOutPricesProvider.GetCrossedOutUnlimitedPeriodPrice());
			// Only the trial passes the regular short-period price as a further argument after its
			// crossed-out price. Its first charge is the initial short-period price.
			var megaPackTrialOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), megaPackTrialProduct, PackType.Mega, OfferType.SubscriptionWeek, _currency, null, crossedOutPricesProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());
			var megaPackOneMonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), megaPackOneMonthProduct, PackType.Mega, OfferType.SubscriptionMonth, _currency, null, crossedOutPricesProvider.GetCrossedOutLongPeriodPrice());

			// Offers come out as trial, one month, unlimited. Business is appended last, and only
			// when the split test is added and rolled to its Enabled group.
			var toReturn = new List<IOffer>
			{
				megaPackTrialOffer,
				megaPackOneMonthOffer,
				megaPackUnlimitedOffer
			};

			if (SplitTests.Get<BusinessOffer299SplitTest>().AddedAndRolledWith(BusinessOffer299SplitTest.Groups.Enabled))
			{
				var megaPackBusinessProduct = GetMegaPackBusiness();
				var megaPackBusinessOffer = new Offer(subscriptionPricesProvider.GetBusinessPrice(), megaPackBusinessProduct, PackType.Mega, OfferType.Business, _currency, null, crossedOutPricesProvider.GetCrossedOutBusinessPrice());

				toReturn.Add(megaPackBusinessOffer);
			}

			return toReturn;
		}

		private static Products GetMegaPackOneMonth()
		{
			return Products.FsMegaPackOneMonthTrial;
		}

		private static Products GetMegaPackTrial()
		{
			// The split test is checked before the toggle, so when both are on the one-time trial
			// product wins.
			if (SplitTests.Get<ChangingEmailsWithPelriRenGiftSplitTest>().AddedAndRolledWith(ChangingEmailsWithPelriRenGiftSplitTest.Groups.Enabled))
			{
				return Products.FsMegaPackEverywhereOneTimeTrialV2;
			}

			if (Configuration.IsEnabled<FreeFvcConfigToggle>())
			{
				return Products.NewSubscriptionWeek;
			}

			return Products.MegaPackTrialOneWeekSubscription;
		}

		private static Products GetMegaPackUnlimited()
		{
			return Products.MegaPackEverywhereUnlimited;
		}

		[ShouldBeRemovedWithExperiment(typeof (BusinessOffer299SplitTest))]
		private static Products GetMegaPackBusiness()
		{
			return Products.MegaPackEverywhereUnlimitedBusiness;
		}

		private static Products GetMegaPackExitOffer()
		{
			return Products.MegaPackEverywhereExitOffer;
		}

		/// <summary>
		/// The exit offer is always an unlimited MpEverywhere offer. Its price and discount come
		/// from the two providers passed in, and no crossed-out price is passed.
		/// </summary>
		public IOffer GetPackThroughExitOffer(IUnlimitedPriceProvider exitOfferPriceProvider, IDiscountAmountProvider exitOfferDiscountAmountProvider)
		{
			return new Offer(exitOfferPriceProvider.GetUnlimitedPrice(), GetMegaPackExitOffer(), PackType.Mega, OfferType.Unlimited, _currency, discountAmount: exitOfferDiscountAmountProvider.GetDiscountAmount());
		}
	}
}
