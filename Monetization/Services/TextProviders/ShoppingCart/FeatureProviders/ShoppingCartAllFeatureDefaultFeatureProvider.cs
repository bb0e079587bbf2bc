/*
 * Builds the baseline full-pack feature lists for the cart, one per product type. There is no
 * business line and no extra items. The lists are built once in the constructor and the same
 * instances are returned on every read. SpeedUpProductFeatures is left null.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureProviders
{
    public class ShoppingCartAllFeatureDefaultFeatureProvider : IShoppingCartFeatureProvider
    {
        /// <summary>
        /// The empty lists created first are overwritten by the initializers below, so each
        /// property ends up holding only the initializer contents.
        /// </summary>
        public ShoppingCartAllFeatureDefaultFeatureProvider()
        {
            ProductFeatures = new List<string>();
            Mp3ProductFeatures = new List<string>();
            UrlProductFeatures = new List<string>();
            DvdProductFeatures = new List<string>();

            // The video list has seven entries in the order 1, 2, 9, 10, 7, 8, 4, and this is the
            // order the other lists build on.
            ProductFeatures = new List<string>{
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4
            };

            // The audio list puts item 12 first and then swaps 1 and 2, giving 12, 2, 1, 9, 10, 7,
            // 8, 4.
            Mp3ProductFeatures = new List<string>{
                Resources.Monetization.FVCMegaPackFeatureNewDesign12,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4
            };

            // The web list has the same shape as the audio list, but item 14 leads.
            UrlProductFeatures = new List<string> {
                Resources.Monetization.FVCMegaPackFeatureNewDesign14,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4
            };

            // The disc list omits item 7 and moves items 15 and 4 forward: 2, 15, 4, 1, 9, 10, 8.
            DvdProductFeatures = new List<string> {
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign15,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8
            };
        }

        #region Implementation of IShoppingCartFeatureProvider

        /// <summary>
        /// Readers share this one list, so an added or removed entry shows up for all of them.
        /// </summary>
        public List<string> ProductFeatures { get; }
        public List<string> Mp3ProductFeatures { get; }
        public List<string> UrlProductFeatures { get; }
        public List<string> DvdProductFeatures { get; }
        /// <summary>
        /// No assignment here, so the value stays null until a caller sets it.
        /// </summary>
        public List<string> SpeedUpProductFeatures { get; set; }

        #endregion
    }
}
