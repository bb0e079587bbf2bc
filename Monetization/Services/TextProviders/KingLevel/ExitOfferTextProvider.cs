/*
 * Builds the texts for the exit offer purchase window and resolves every string once, in the
 * constructor, after matching the calling thread's UI culture to the application's UI thread. Its
 * only input is the currency, whose sign is formatted into the second subheader part.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Monetization.Payments;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.KingLevel
{
	public class ExitOfferTextProvider : IExitOfferTextProvider
	{
		public string PurchaseHeader { get; }

		public string OfferHeader { get; }

		public string OfferSubheaderPart1 { get; }

		public string OfferSubheaderPart2 { get; }

		public string OfferSubheaderPart3 { get; }

		public List<string> OfferFeatures { get; }

		public string OfferFooterHeader { get; }

		public string PayPalButtonText { get; }

		public string PayWithCardButtonText { get; }

		public ExitOfferTextProvider(Currency currency)
		{
			// Copies the UI thread's culture onto the current thread so that resource lookups made
			// on a background thread come out in the interface language, and the change stays on
			// that thread after construction. Without a running WPF application, the thread keeps
			// its own culture.
			if (Application.Current != null)
			{
				Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;
			}

			PurchaseHeader = Monetization.Resources.Monetization.FVCMegaPackPurchaseHeader;

			OfferHeader = Monetization.Resources.Monetization.ExitOfferHeader;

			OfferSubheaderPart1 = Monetization.Resources.Monetization.ExitOfferSubheaderPart1;

			OfferSubheaderPart2 = string.Format(Monetization.Resources.Monetization.ExitOfferSubheaderPart2,
				currency.ToCurrencySign());
			OfferSubheaderPart3 = Monetization.Resources.Monetization.ExitOfferSubheaderPart3;

			OfferFeatures = new List<string>
			{
				Monetization.Resources.Monetization.ExitOfferSubheaderFeature1,
				Monetization.Resources.Monetization.ExitOfferSubheaderFeature2,
				Monetization.Resources.Monetization.ExitOfferSubheaderFeature3,
				Monetization.Resources.Monetization.ExitOfferSubheaderFeature4,
				Monetization.Resources.Monetization.ExitOfferSubheaderFeature5
			};

			OfferFooterHeader = Monetization.Resources.Monetization.ExitOfferFooterHeader;

			PayPalButtonText = Monetization.Resources.Monetization.PayPalButtonText;
			PayWithCardButtonText = Monetization.Resources.Monetization.BuyButtonText;
		}
	}
}
