/*
 * Chooses which feature provider fills the one-week trial shopping cart. Select returns the first
 * match in a fixed order: the Foundling build toggle, the download-enabled build toggle, the
 * file-count survey split test combined with the detector, and otherwise the default provider.
 * Unlike the all-features selector, it has no business offer step.
 */
using Common.Services;
using Monetization.Services.TextProviders.ShoppingCart.FeatureProviders;
using SplitTesting;
using SplitTesting.Tests;
using Toggling;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureListSelectors
{
	public class OneWeekTrialShoppingCartFeatureListSelector : IShoppingCartFeatureListSelector
	{
		private readonly IFileCountSurveyDetector _fileCountSurveyDetector;
		private readonly IShoppingCartFeatureProvider _foundlingFeatureProvider;
		private readonly IShoppingCartFeatureProvider _fileCountSurveyFeatureProvider;
		private readonly IShoppingCartFeatureProvider _defaultFeatureProvider;
		private readonly IShoppingCartFeatureProvider _downloadEnabledFeatureProvider;

		public OneWeekTrialShoppingCartFeatureListSelector(IFileCountSurveyDetector fileCountSurveyDetector,
			IShoppingCartFeatureProvider foundlingFeatureProvider,
			IShoppingCartFeatureProvider fileCountSurveyFeatureProvider,
			IShoppingCartFeatureProvider defaultFeatureProvider, IShoppingCartFeatureProvider downloadEnabledFeatureProvider)
		{
			_fileCountSurveyDetector = fileCountSurveyDetector;
			_foundlingFeatureProvider = foundlingFeatureProvider;
			_fileCountSurveyFeatureProvider = fileCountSurveyFeatureProvider;
			_defaultFeatureProvider = defaultFeatureProvider;
			_downloadEnabledFeatureProvider = downloadEnabledFeatureProvider;
		}

		public IShoppingCartFeatureProvider Select()
		{
			if (Configuration.IsEnabled<FoundlingBuildConfigToggle>())
			{
				return _foundlingFeatureProvider;
			}

			if (Configuration.IsEnabled<DownloadEnabledBuildConfigToggle>())
			{
				return _downloadEnabledFeatureProvider;
			}

			// Both parts must hold. The detector is skipped outside the Enabled group, and a
			// detected survey without the group leads to the default provider.
			if (SplitTests.Get<FileCountSurveyMainSplitTest>().AddedAndRolledWith(FileCountSurveyMainSplitTest.Groups.Enabled) &&
				_fileCountSurveyDetector.IsMultipleFilesSurveyDetect())
			{
				return _fileCountSurveyFeatureProvider;
			}

			// Reached when neither toggle is on and the survey check fails.
			return _defaultFeatureProvider;
		}
	}
}
