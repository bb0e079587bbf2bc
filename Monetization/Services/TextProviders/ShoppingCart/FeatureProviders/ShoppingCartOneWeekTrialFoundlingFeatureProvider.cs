/*
 * Builds the one-week-trial Foundling lists. The video list is filled, the audio, web and disc
 * lists stay empty, and a speed-up list is added only when the SpeedUpFoundlingSplitTest check
 * reports Enabled. SpeedUpProductFeatures starts empty, so it is an empty list, not null, when the
 * check fails.
 */
using System.Collections.Generic;
using Monetization;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureProviders
{
    public class ShoppingCartOneWeekTrialFoundlingFeatureProvider : IShoppingCartFeatureProvider
    {
        public ShoppingCartOneWeekTrialFoundlingFeatureProvider()
        {
            // The audio, web and disc lists are never filled below, so they stay empty but not
            // null.
            ProductFeatures = new List<string>();
            Mp3ProductFeatures = new List<string>();
            UrlProductFeatures = new List<string>();
            DvdProductFeatures = new List<string>();
            // This line makes the property an empty list instead of null whenever the split-test
            // check below returns false.
            SpeedUpProductFeatures = new List<string>();

            // The video list has three entries: Foundling items 7, 1 and 2.
            ProductFeatures.Add(Resources.Monetization.FoundlingMegaPackFeatureNewDesign7);
            ProductFeatures.Add(Resources.Monetization.FoundlingMegaPackFeatureNewDesign1);
            ProductFeatures.Add(Resources.Monetization.FoundlingMegaPackFeatureNewDesign2);

            // The check runs once, during construction. Later changes to the test do not affect an
            // instance that already exists.
            if (SplitTests.Get<SpeedUpFoundlingSplitTest>().AddedAndRolledWith(SpeedUpFoundlingSplitTest.Groups.Enabled))
            {
                // Items 4, 7, 1 and 2 are the same four texts that
                // MegaPackSpeedUpFoundlingFeaturesTextProvider marks as highlighted.
                SpeedUpProductFeatures = new List<string>
                {
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign4,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign7,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign1,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign2,
                };
            }
        }

        #region Implementation of IShoppingCartFeatureProvider

        public List<string> ProductFeatures { get; }
        public List<string> Mp3ProductFeatures { get; }
        public List<string> UrlProductFeatures { get; }
        public List<string> DvdProductFeatures { get; }
        public List<string> SpeedUpProductFeatures { get; set; }

        #endregion
    }
}
