/*
 * The shopping cart's title for a mega pack offer: the pack's purchase title with the offer's kind,
 * named as the pack forms name it.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.ShoppingCart
{
	public class MegaPackTitleTextProvider
	{
		private readonly IOffer _offer;

		public MegaPackTitleTextProvider(IOffer offer)
		{
			_offer = offer;
		}

		public string Title => $"{Resources.Monetization.MegaPackBuyTitle} ({GetOfferSubtitle()})";

		private string GetOfferSubtitle()
		{
			switch (_offer.Type)
			{
				case OfferType.SubscriptionWeek:
					return Resources.Monetization.MegaPackOfferSubtitleTrial;
				case OfferType.SubscriptionMonth:
				case OfferType.SubscriptionSixMonths:
					return Resources.Monetization.MegaPackOfferSubtitleSubscription;
				case OfferType.Business:
					return Resources.Monetization.BusinessPackSubheader;
				default:
					return Resources.Monetization.MegaPackOfferSubtitleLifetime;
			}
		}
	}
}
