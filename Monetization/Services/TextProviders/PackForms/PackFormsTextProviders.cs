/*
 * Supplies the header, body and offer description texts of the pack purchase forms through one
 * abstract base and a subclass per pack. The base gives default values to the offer descriptions,
 * the additional descriptions and the business subheader through property initializers, which run
 * before any subclass constructor. Each subclass constructor then overwrites the headers, body
 * texts and button captions it needs. The setters are protected, so values are fixed once
 * construction finishes, and all strings resolve in the UI culture of the creating thread.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
	/// <summary>
	/// Replaces the three offer subtitles with its own trial, subscription and lifetime texts, and
	/// is the only subclass here that overrides base defaults. It never sets
	/// PurchaseBodyAdditionalDescriptionText, which therefore stays null.
	/// </summary>
	public class MegaPackEverywhereTrialFormsTextProvider : PackFormsTextProviderBase
	{
		public MegaPackEverywhereTrialFormsTextProvider()
		{
			PurchaseHeader = Monetization.Resources.Monetization.MegaPackBuyTitle;
			PurchaseBodyTopText = Monetization.Resources.Monetization.FVCUpgradeToKingLevel;
			PurchaseBodyDescriptionText =
				Monetization.Resources.Monetization.MegaPackLifetimePurchaseHeader;
			DescriptionTextForMonthSubscriptionOffer = Monetization.Resources.Monetization.MegaPackOfferSubtitleSubscription;
			DescriptionTextForUnlimitedOffer = Monetization.Resources.Monetization.MegaPackOfferSubtitleLifetime;
			DescriptionTextForWeekSubscriptionOffer = Monetization.Resources.Monetization.MegaPackOfferSubtitleTrial;

			PayPalButtonText = Monetization.Resources.Monetization.PayPalButtonText;
			PayWithCardButtonText = Monetization.Resources.Monetization.BuyButtonText;
		}
	}

	/// <summary>
	/// Implements both the form text interface and the payment button text interface, so one
	/// instance serves both consumers with the same button captions.
	/// </summary>
	public abstract class PackFormsTextProviderBase : IPackFormsTextProvider, IPaymentsButtonTextProvider
	{
		public string PayPalButtonText { get; protected set; }

		public string PayWithCardButtonText { get; protected set; }

		public string PurchaseHeader { get; protected set; }

		public string PurchaseBodyTopText { get; protected set; }

		public string PurchaseBodyDescriptionText { get; protected set; }

		/// <summary>
		/// Has no initializer, so it is null unless a subclass assigns it.
		/// </summary>
		public string PurchaseBodyAdditionalDescriptionText { get; protected set; }

		/// <summary>
		/// Initializers like this run per instance before the subclass constructor body, so a
		/// subclass assignment always wins. For example, MegaPackEverywhereTrialFormsTextProvider
		/// replaces DescriptionTextForMonthSubscriptionOffer, while the other subclasses keep the
		/// default.
		/// </summary>
		public string AdditionalDescriptionTextForSubscriptionOffer { get; protected set; } =
			Resources.Monetization.AdditionalDescriptionTextForSubscriptionOffer;

		public string AdditionalDescriptionTextForUnlimitedOffer { get; protected set; } =
			Resources.Monetization.AdditionalDescriptionTextForUnlimitedOffer;

		public string DescriptionTextForMonthSubscriptionOffer { get; protected set; } =
			Resources.Monetization.DescriptionTextForMonthSubscriptionOffer;

		public string DescriptionTextForWeekSubscriptionOffer { get; protected set; } =
			Resources.Monetization.DescriptionTextForWeekSubscriptionOffer;

		public string DescriptionTextForUnlimitedOffer { get; protected set; } =
			Resources.Monetization.DescriptionTextForUnlimitedOffer;

		public string BusinessPackSubheader { get; protected set; } = Resources.Monetization.BusinessPackSubheader;

		public string ExtraFeaturesTitle { get; protected set; } = Resources.Monetization.FVCMegaPackNewDesignExtraFeaturesTitle;
	}

	public class ConversionPremiumPackFormsTextProvider : PackFormsTextProviderBase
	{
		public ConversionPremiumPackFormsTextProvider()
		{
			PurchaseHeader = Monetization.Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPack;
			PurchaseBodyTopText = Monetization.Resources.Monetization.FVDConvertToMp3AndAvi;
			// Most subclasses here share the first and second plan-choice rows, so editing those
			// resources changes every form that uses them.
			PurchaseBodyDescriptionText =
				Monetization.Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
			PurchaseBodyAdditionalDescriptionText =
				Monetization.Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;

			PayPalButtonText = Monetization.Resources.Monetization.PayPalButtonText;
			// This class and InfinitePackFormsTextProvider use the pay-with-card caption; the
			// other subclasses use the buy button caption.
			PayWithCardButtonText = Monetization.Resources.Monetization.PayWithCardButtonText;
		}
	}

	public class FvdRemoveBrandingPackFormsTextProvider : PackFormsTextProviderBase
	{
		public FvdRemoveBrandingPackFormsTextProvider()
		{
			// Shares the full premium header with PremiumPackFormsTextProvider and differs from it
			// only in the top text.
			PurchaseHeader = Monetization.Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPackFull;
			PurchaseBodyTopText = Monetization.Resources.Monetization.FVDRemoveBranding;
			PurchaseBodyDescriptionText =
				Monetization.Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
			PurchaseBodyAdditionalDescriptionText =
				Monetization.Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;

			PayPalButtonText = Monetization.Resources.Monetization.PayPalButtonText;
			PayWithCardButtonText = Monetization.Resources.Monetization.BuyButtonText;
		}
	}

	public class MegaPackEverywhereNewDesignFormsTextProvider : PackFormsTextProviderBase
	{
		public MegaPackEverywhereNewDesignFormsTextProvider()
		{
			PurchaseHeader = Monetization.Resources.Monetization.FVCMegaPackPurchaseHeader;
			PurchaseBodyTopText = Monetization.Resources.Monetization.FVCUpgradeToKingLevel;
			// The integer 80 is formatted into placeholder {0} of the template using the current
			// culture. If the template held a higher-numbered placeholder, string.Format would
			// throw a FormatException.
			PurchaseBodyDescriptionText = string.Format(
				Monetization.Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);

			PurchaseBodyAdditionalDescriptionText =
				Monetization.Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;

			PayPalButtonText = Monetization.Resources.Monetization.PayPalButtonText;
			PayWithCardButtonText = Monetization.Resources.Monetization.BuyButtonText;
		}
	}

	public class PremiumPackFormsTextProvider : PackFormsTextProviderBase
	{
		public PremiumPackFormsTextProvider()
		{
			PurchaseHeader = Monetization.Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPackFull;
			PurchaseBodyTopText = Monetization.Resources.Monetization.FVDUpgradeToKingLevel;
			PurchaseBodyDescriptionText =
				Monetization.Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
			PurchaseBodyAdditionalDescriptionText =
				Monetization.Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;

			PayPalButtonText = Monetization.Resources.Monetization.PayPalButtonText;
			PayWithCardButtonText = Monetization.Resources.Monetization.BuyButtonText;
		}
	}

	public class InfinitePackFormsTextProvider : PackFormsTextProviderBase
	{
		public InfinitePackFormsTextProvider()
		{
			PurchaseHeader = Monetization.Resources.Monetization.FACInfinitePackPurchaseHeader;
			PurchaseBodyTopText = Monetization.Resources.Monetization.FACInfinitePackPurchaseBodyTop;
			PurchaseBodyDescriptionText =
				Monetization.Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
			PurchaseBodyAdditionalDescriptionText =
				Monetization.Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;

			PayPalButtonText = Monetization.Resources.Monetization.PayPalButtonText;
			PayWithCardButtonText = Monetization.Resources.Monetization.PayWithCardButtonText;
		}
	}
}
