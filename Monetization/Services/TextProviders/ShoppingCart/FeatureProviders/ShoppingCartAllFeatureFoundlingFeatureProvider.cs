/*
 * Fills the video list with Foundling texts, while the audio, web and disc lists reuse the
 * standard mega-pack texts from the default provider. It adds a speed-up list only when the
 * SpeedUpFoundlingSplitTest check reports the Enabled group. SpeedUpProductFeatures starts as an
 * empty list, so readers get an empty list rather than null when that check fails. The lists are
 * built once per instance and shared by all readers.
 */
using System.Collections.Generic;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureProviders
{
    public class ShoppingCartAllFeatureFoundlingFeatureProvider : IShoppingCartFeatureProvider
    {
        public ShoppingCartAllFeatureFoundlingFeatureProvider()
        {
            // ProductFeatures needs this instance because it is filled below with AddRange rather
            // than reassigned. The other three are replaced by new lists further down.
            ProductFeatures = new List<string>();
            Mp3ProductFeatures = new List<string>();
            UrlProductFeatures = new List<string>();
            DvdProductFeatures = new List<string>();
            // This is set before the split-test check so the property is never null, only empty,
            // when the check returns false.
            SpeedUpProductFeatures = new List<string>();

            // Foundling item 7 leads, followed by items 1 to 6 in order, which gives seven
            // entries.
            ProductFeatures.AddRange(
                new List<string>{
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign7,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign1,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign2,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign3,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign4,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign5,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign6
                });

            // The non-video lists use the same FVC texts and order as the default all-feature
            // provider.
            Mp3ProductFeatures = new List<string>
            {
                Resources.Monetization.FVCMegaPackFeatureNewDesign12,                
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4,
            };

            UrlProductFeatures = new List<string>
            {                
                Resources.Monetization.FVCMegaPackFeatureNewDesign14,  

                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4,
            };

            // The disc list has seven entries and no item 7, with items 2, 15 and 4 first.
            DvdProductFeatures = new List<string>
            {                
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign15,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4,                
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
            };

            // The check runs once, during construction. A later change in the test result does not
            // reach an instance that already exists.
            if (SplitTests.Get<SpeedUpFoundlingSplitTest>().AddedAndRolledWith(SpeedUpFoundlingSplitTest.Groups.Enabled))
            {
                // This list holds the same seven Foundling texts as the video list, reordered to
                // 4, 7, 1, 2, 3, 5, 6. That matches the order in
                // MegaPackSpeedUpFoundlingFeaturesTextProvider.
                SpeedUpProductFeatures = new List<string>
                {
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign4,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign7,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign1,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign2,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign3,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign5,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign6,
                };
            }
        }

        #region Implementation of IShoppingCartFeatureProvider

        /// <summary>
        /// Get-only, but the list itself can still be changed in place by any caller.
        /// </summary>
        public List<string> ProductFeatures { get; }
        public List<string> Mp3ProductFeatures { get; }
        public List<string> UrlProductFeatures { get; }
        public List<string> DvdProductFeatures { get; }
        /// <summary>
        /// This setter is public, so code outside can replace the list chosen in the constructor.
        /// </summary>
        public List<string> SpeedUpProductFeatures { get; set; }

        #endregion
    }
}
