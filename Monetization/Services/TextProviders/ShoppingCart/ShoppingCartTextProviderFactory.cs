/*
 * Builds the shopping cart texts for the one-week trial checkout and the all-features checkout.
 * The factory holds one feature-list selector per checkout. Each read of its OneWeekTrial or
 * AllFeatures property calls Select again and wraps the chosen feature provider in a new text
 * provider, so the build toggles and split-test checks are evaluated again on every read. The text
 * providers take the feature lists once, at construction, and read their fixed strings from
 * localized resources on each access.
 */
using System.Collections.Generic;
using Monetization.Resources;
using Monetization.Services.TextProviders.ShoppingCart.FeatureListSelectors;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.TextProviders.ShoppingCart
{
	public class ShoppingCartAllFeaturesTextProvider
	{
		/// <summary>
		/// Stores the list references that the provider returns at this moment; later reads of this
		/// object never consult the provider again.
		/// </summary>
		public ShoppingCartAllFeaturesTextProvider(
			FeatureProviders.IShoppingCartFeatureProvider shoppingCartFeatureProvider)
		{
			ProductFeatures = shoppingCartFeatureProvider.ProductFeatures;
			Mp3ProductFeatures = shoppingCartFeatureProvider.Mp3ProductFeatures;
			UrlProductFeatures = shoppingCartFeatureProvider.UrlProductFeatures;
			DvdProductFeatures = shoppingCartFeatureProvider.DvdProductFeatures;
			SpeedUpProductFeatures = shoppingCartFeatureProvider.SpeedUpProductFeatures;
		}

		public List<string> ProductFeatures { get; }
		public List<string> Mp3ProductFeatures { get; }
		/// <summary>
		/// Unlike the first two lists, the URL, DVD and speed-up lists have public setters here, so
		/// callers may replace them after construction. The trial provider's lists are all
		/// get-only.
		/// </summary>
		public List<string> UrlProductFeatures { get; set; }
		public List<string> DvdProductFeatures { get; set; }

		[ShouldBeRemovedWithExperiment(typeof(SpeedUpFoundlingSplitTest))]
		public List<string> SpeedUpProductFeatures { get; set; }

		public string InAppCheckoutAllProductFeaturesTitle =>
			Monetization.Resources.Monetization.InappCheckoutAllProductFeaturesTitle;

		public string InAppCheckoutSpecialOffer => Monetization.Resources.Monetization.InappCheckoutSpecialOffer;
	}

	public class ShoppingCartOneWeekTrialTextProvider
	{
		public ShoppingCartOneWeekTrialTextProvider(
			FeatureProviders.IShoppingCartFeatureProvider shoppingCartFeatureProvider)
		{
			ProductFeatures = shoppingCartFeatureProvider.ProductFeatures;
			Mp3ProductFeatures = shoppingCartFeatureProvider.Mp3ProductFeatures;
			UrlProductFeatures = shoppingCartFeatureProvider.UrlProductFeatures;
			DvdProductFeatures = shoppingCartFeatureProvider.DvdProductFeatures;
			SpeedUpProductFeatures = shoppingCartFeatureProvider.SpeedUpProductFeatures;
		}

		public List<string> ProductFeatures { get; }
		public List<string> Mp3ProductFeatures { get; }
		public List<string> UrlProductFeatures { get; }
		public List<string> DvdProductFeatures { get; }

		[ShouldBeRemovedWithExperiment(typeof(SpeedUpFoundlingSplitTest))]
		public List<string> SpeedUpProductFeatures { get; }

		public string InAppCheckoutTwoProductFeaturesTitle =>
			Monetization.Resources.Monetization.InappCheckoutTwoProductFeaturesTitle;

		/// <summary>
		/// Replaces every '2' character in the two-product title with '3', not just the first. For
		/// example, a title 'Get 2 tools' becomes 'Get 3 tools'. A translation that spells the
		/// number as a word is returned unchanged.
		/// </summary>
		public string Mp3InAppCheckoutTwoProductFeaturesTitle =>
			Monetization.Resources.Monetization.InappCheckoutTwoProductFeaturesTitle.Replace("2", "3");

		public string InAppCheckoutPartialProductFeaturesTitle =>
			Monetization.Resources.Monetization.InappCheckoutPartialProductFeaturesTitle;

		public string InAppCheckoutSpecialOffer => Monetization.Resources.Monetization.InappCheckoutSpecialOffer;

		public string InAppCheckoutPromoDescription =>
			Monetization.Resources.Monetization.InappCheckoutPromoDescription;

		public string InAppCheckoutFinishChargeDescription =>
			Monetization.Resources.Monetization.InappCheckoutFinishChargeDescription;

		[ShouldBeRemovedWithExperiment(typeof(ChangingEmailsWithPelriRenGiftSplitTest))]
		public string InAppCheckoutFinishOneTimeChargeDescription =>
			Monetization.Resources.Monetization.InappCheckoutFinishOneTimeChargeDescription;

		public string InAppCheckoutCancelTrialDescription => Monetization.Resources.Monetization.InappCheckoutCancelTrialDescription;

		public string InappCheckoutBuyWeekTrialSpecialOffer => Monetization.Resources.Monetization.InappCheckoutBuyWeekTrial;
	}

	public class ShoppingCartTextProviderFactory
	{
		private readonly IShoppingCartFeatureListSelector _oneWeekTrialShoppingCartFeatureListSelector;
		private readonly IShoppingCartFeatureListSelector _allFeaturesShoppingCartFeatureListSelector;

		public ShoppingCartTextProviderFactory(
			IShoppingCartFeatureListSelector oneWeekTrialShoppingCartFeatureListSelector,
			IShoppingCartFeatureListSelector allFeaturesShoppingCartFeatureListSelector)
		{
			_oneWeekTrialShoppingCartFeatureListSelector = oneWeekTrialShoppingCartFeatureListSelector;
			_allFeaturesShoppingCartFeatureListSelector = allFeaturesShoppingCartFeatureListSelector;
		}

		/// <summary>
		/// Creates a new provider on every read, so a caller that needs one consistent selection
		/// should read this once and keep the result.
		/// </summary>
		public ShoppingCartOneWeekTrialTextProvider OneWeekTrial =>
			new ShoppingCartOneWeekTrialTextProvider(
				_oneWeekTrialShoppingCartFeatureListSelector.Select());

		/// <summary>
		/// Uses the all-features selector, which can also pick the business feature list that the
		/// trial selector lacks.
		/// </summary>
		public ShoppingCartAllFeaturesTextProvider AllFeatures =>
			new ShoppingCartAllFeaturesTextProvider(
				_allFeaturesShoppingCartFeatureListSelector.Select());
	}
}
