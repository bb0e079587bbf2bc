/*
 * Builds the short feature lists offered with the one-week trial: two video entries, three audio
 * and web entries, and four disc entries. The constructor creates each list empty and fills it by
 * Add calls in display order. SpeedUpProductFeatures is left null.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureProviders
{
    public class ShoppingCartOneWeekTrialDefaultFeatureProvider : IShoppingCartFeatureProvider
    {
        public ShoppingCartOneWeekTrialDefaultFeatureProvider()
        {
            ProductFeatures = new List<string>();
            Mp3ProductFeatures = new List<string>();
            UrlProductFeatures = new List<string>();
            DvdProductFeatures = new List<string>();

            // The video list is items 1 and 2, the first two entries of the full default video
            // list.
            ProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign1);
            ProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign2);

            // The audio list leads with item 12 and then has 2 and 1, the same start as the full
            // audio list.
            Mp3ProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign12);
            Mp3ProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign2);
            Mp3ProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign1);

            // The web list leads with item 14 and then has 2 and 1.
            UrlProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign14);
            UrlProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign2);
            UrlProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign1);

            // The disc list has items 2, 15, 4 and 1, the first four entries of the full disc
            // list.
            DvdProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign2);
            DvdProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign15);
            DvdProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign4);
            DvdProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign1);
        }

        #region Implementation of IShoppingCartFeatureProvider

        public List<string> ProductFeatures { get; }
        public List<string> Mp3ProductFeatures { get; }
        public List<string> UrlProductFeatures { get; }
        public List<string> DvdProductFeatures { get; }
        /// <summary>
        /// No assignment here, so the value is null until a caller sets it.
        /// </summary>
        public List<string> SpeedUpProductFeatures { get; set; }

        #endregion
    }
}
