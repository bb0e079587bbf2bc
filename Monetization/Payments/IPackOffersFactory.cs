/*
 * The offer factories and the shopping cart's extra data, as PackOffersFactory,
 * FvdPackOffersFactory and ShoppingCartAdditionalDataProvider give them.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
	public interface IPackOffersFactory
	{
		IEnumerable<IOffer> GetMegaPackEverywhereOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
		IOffer GetPackThroughExitOffer(IUnlimitedPriceProvider exitOfferPriceProvider, IDiscountAmountProvider exitOfferDiscountAmountProvider);
	}

	public interface IFvdPackOffersFactory
	{
		IEnumerable<IOffer> GetPremiumPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
	}

	public interface IShoppingCartAdditionalDataProvider
	{
		object Provide(IPaymentInfo paymentInfo);
	}
}
