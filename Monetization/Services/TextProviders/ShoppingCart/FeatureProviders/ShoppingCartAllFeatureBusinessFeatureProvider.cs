/*
 * Builds fixed feature-text lists for the cart, one per product type, and puts the business-pack
 * line first in each list, ahead of the mega-pack lines. The constructor fills every list once,
 * and the getters hand back those same instances on every read. SpeedUpProductFeatures is never
 * assigned here, so it reads null unless a caller sets it.
 */
using System.Collections.Generic;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureProviders
{
    /// <summary>
    /// The attribute ties this class to BusinessOfferSplitTest, but nothing in the class reads that
    /// test, so the business line appears whenever this provider is constructed.
    /// </summary>
    [ShouldBeRemovedWithExperiment(typeof(BusinessOfferSplitTest))]
    public class ShoppingCartAllFeatureBusinessFeatureProvider : IShoppingCartFeatureProvider
    {
        public ShoppingCartAllFeatureBusinessFeatureProvider()
        {
            ProductFeatures = new List<string>();
            Mp3ProductFeatures = new List<string>();
            UrlProductFeatures = new List<string>();
            DvdProductFeatures = new List<string>();

            // List order is display order. This video list has the business line followed by items
            // 1, 2, 9, 10, 7, 8 and 4, which makes eight entries.
            ProductFeatures = new List<string>
            {
                Resources.Monetization.BusinessPackFeature,
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4,
            };

            // The audio list puts item 12 right after the business line and then has 2 before 1,
            // for nine entries in all.
            Mp3ProductFeatures = new List<string>
            {
                Resources.Monetization.BusinessPackFeature,
                Resources.Monetization.FVCMegaPackFeatureNewDesign12,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4,
            };

            // The web list is the audio list with item 14 in place of item 12.
            UrlProductFeatures = new List<string>
            {
                Resources.Monetization.BusinessPackFeature,
                Resources.Monetization.FVCMegaPackFeatureNewDesign14,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4,
            };

            // The disc list has no item 7 and moves items 2, 15 and 4 to the front after the
            // business line, for eight entries.
            DvdProductFeatures = new List<string>
            {
                Resources.Monetization.BusinessPackFeature,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign15,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4,                
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
            };
        }

        #region Implementation of IShoppingCartFeatureProvider

        /// <summary>
        /// The getter has no setter, so the reference is fixed after construction. Callers can
        /// still add or remove entries, and every caller sees the same list.
        /// </summary>
        public List<string> ProductFeatures { get; }
        public List<string> Mp3ProductFeatures { get; }
        public List<string> UrlProductFeatures { get; }
        public List<string> DvdProductFeatures { get; }
        /// <summary>
        /// Nothing in this class assigns this property, so it stays null until code outside sets
        /// it.
        /// </summary>
        public List<string> SpeedUpProductFeatures { get; set; }

        #endregion
    }
}
