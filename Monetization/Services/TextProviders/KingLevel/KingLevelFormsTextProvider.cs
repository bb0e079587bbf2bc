/*
 * Holds the king level purchase form texts, all resolved once in the constructor from localized
 * resources in the creating thread's UI culture. Unlike the exit offer provider, it does not copy
 * the UI thread's culture first, so it must be built on a thread whose culture is already set.
 */
using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.KingLevel
{
	public class KingLevelFormsTextProvider : IKingLevelFormTextProvider
	{
		public string PurchaseHeader { get; }

		public string KingPackHeader { get; }

		public string KingPackSubheaderPart1 { get; }

		public string KingPackSubheaderPart2 { get; }

		public string KingPackSubheaderPart3 { get; }

		public List<string> KingPackFeatures { get; }

		public string PayPalButtonText { get; }

		public string PayWithCardButtonText { get; }

		public KingLevelFormsTextProvider()
		{
			PurchaseHeader = Monetization.Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPack;

			KingPackHeader = Monetization.Resources.Monetization.KingPackHeader;

			KingPackSubheaderPart1 = Monetization.Resources.Monetization.FvdKingPackSubheaderPart1;

			KingPackSubheaderPart2 = Monetization.Resources.Monetization.FvdKingPackSubheaderPart2;

			KingPackSubheaderPart3 = Monetization.Resources.Monetization.FvdKingPackSubheaderPart3;

			// The form shows these four features in this order, and each instance gets its own
			// list, so editing one instance's list does not affect another's.
			KingPackFeatures = new List<string>
			{
				Monetization.Resources.Monetization.FvdKingPackFeature1,
				Monetization.Resources.Monetization.FvdKingPackFeature2,
				Monetization.Resources.Monetization.FvdKingPackFeature3,
				Monetization.Resources.Monetization.FvdKingPackFeature4
			};

			PayPalButtonText = Monetization.Resources.Monetization.PayPalButtonText;
			PayWithCardButtonText = Monetization.Resources.Monetization.BuyButtonText;
		}
	}
}
