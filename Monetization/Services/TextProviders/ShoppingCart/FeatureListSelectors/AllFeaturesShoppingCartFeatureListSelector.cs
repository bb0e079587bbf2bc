/*
 * Chooses which feature provider fills the all-features shopping cart. Select checks its
 * conditions in a fixed priority and returns the first match: the Foundling build toggle, then the
 * download-enabled build toggle, then the file-count survey split test together with the detector,
 * then the business offer split test, and finally the default provider. It mirrors the one-week
 * trial selector, with the business step added before the default.
 */
using Common.Services;
using Monetization.Services.TextProviders.ShoppingCart.FeatureProviders;
using SplitTesting;
using SplitTesting.Tests;
using Toggling;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureListSelectors
{
	public class AllFeaturesShoppingCartFeatureListSelector : IShoppingCartFeatureListSelector
	{
		private readonly IFileCountSurveyDetector _fileCountSurveyDetector;
		private readonly IShoppingCartFeatureProvider _foundlingFeatureProvider;
		private readonly IShoppingCartFeatureProvider _fileCountSurveyFeatureProvider;
		private readonly IShoppingCartFeatureProvider _defaultFeatureProvider;
		private readonly IShoppingCartFeatureProvider _downloadEnabledFeatureProvider;

		[ShouldBeRemovedWithExperiment(typeof(BusinessOfferSplitTest))]
		private readonly IShoppingCartFeatureProvider _businessFeatureProvider;

		public AllFeaturesShoppingCartFeatureListSelector(IFileCountSurveyDetector fileCountSurveyDetector,
			IShoppingCartFeatureProvider foundlingFeatureProvider,
			IShoppingCartFeatureProvider fileCountSurveyFeatureProvider, IShoppingCartFeatureProvider defaultFeatureProvider,
			IShoppingCartFeatureProvider downloadEnabledFeatureProvider,
			IShoppingCartFeatureProvider businessFeatureProvider)
		{
			_fileCountSurveyDetector = fileCountSurveyDetector;
			_foundlingFeatureProvider = foundlingFeatureProvider;
			_fileCountSurveyFeatureProvider = fileCountSurveyFeatureProvider;
			_defaultFeatureProvider = defaultFeatureProvider;
			_downloadEnabledFeatureProvider = downloadEnabledFeatureProvider;
			_businessFeatureProvider = businessFeatureProvider;
		}

		public IShoppingCartFeatureProvider Select()
		{
			// Build toggles outrank split tests, so with both toggles on, the Foundling provider
			// wins.
			if (Configuration.IsEnabled<FoundlingBuildConfigToggle>())
			{
				return _foundlingFeatureProvider;
			}

			if (Configuration.IsEnabled<DownloadEnabledBuildConfigToggle>())
			{
				return _downloadEnabledFeatureProvider;
			}

			// Because && short-circuits, the detector is asked only when the user is in the
			// Enabled group. If the group matches but no multiple-files survey is detected,
			// selection falls through to the business check.
			if (SplitTests.Get<FileCountSurveyMainSplitTest>().AddedAndRolledWith(FileCountSurveyMainSplitTest.Groups.Enabled) &&
				_fileCountSurveyDetector.IsMultipleFilesSurveyDetect())
			{
				return _fileCountSurveyFeatureProvider;
			}

			if (SplitTests.Get<BusinessOfferSplitTest>().AddedAndRolledWith(BusinessOfferSplitTest.Groups.Enabled))
			{
				return _businessFeatureProvider;
			}

			return _defaultFeatureProvider;
		}
	}
}
