/*
 * Builds the cart's full-pack feature lists with no business line, one list per product type. The
 * lists are filled once in the constructor and shared by every reader. They match the default
 * all-feature provider except for the video list, which also carries item 6.
 * SpeedUpProductFeatures is left null.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureProviders
{
    public class ShoppingCartAllFeatureDownloadEnabledBuildFeatureProvider : IShoppingCartFeatureProvider
    {
        /// <summary>
        /// Each assignment below replaces the list made a few lines earlier, so only the
        /// initializer contents remain.
        /// </summary>
        public ShoppingCartAllFeatureDownloadEnabledBuildFeatureProvider()
        {
            ProductFeatures = new List<string>();
            Mp3ProductFeatures = new List<string>();
            UrlProductFeatures = new List<string>();
            DvdProductFeatures = new List<string>();

            // The video list has eight entries: 1, 2, 9, 10, 6, 7, 8 and 4. Item 6 appears in no
            // other list of this provider.
            ProductFeatures = new List<string>
            {                
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign6,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4,
            };

            // The audio list leads with item 12 and then follows the shared order 2, 1, 9, 10, 7,
            // 8, 4.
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

            // The web list matches the audio list except that item 14 leads.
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

            // The disc list drops item 7 and puts items 2, 15 and 4 first, for seven entries.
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
        }

        #region Implementation of IShoppingCartFeatureProvider

        /// <summary>
        /// All callers share this instance, so an edit made by one caller is seen by every later
        /// reader.
        /// </summary>
        public List<string> ProductFeatures { get; }
        public List<string> Mp3ProductFeatures { get; }
        public List<string> UrlProductFeatures { get; }
        public List<string> DvdProductFeatures { get; }
        /// <summary>
        /// This property is not set in the constructor and stays null unless assigned from outside.
        /// </summary>
        public List<string> SpeedUpProductFeatures { get; set; }

        #endregion
    }
}
