/*
 * Builds the short one-week-trial feature lists for the cart, with the same texts in the same
 * order as the one-week default provider. The lists are created empty and filled by Add calls, so
 * the order of those calls is the display order. SpeedUpProductFeatures is left null.
 */
using System.Collections.Generic;
using Monetization;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureProviders
{
    public class ShoppingCartOneWeekTrialDownloadEnabledBuildFeatureProvider : IShoppingCartFeatureProvider
    {
        public ShoppingCartOneWeekTrialDownloadEnabledBuildFeatureProvider()
        {
            ProductFeatures = new List<string>();
            Mp3ProductFeatures = new List<string>();
            UrlProductFeatures = new List<string>();
            DvdProductFeatures = new List<string>();

            // The video list has two entries, 1 then 2.
            ProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign1);
            ProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign2);

            // The audio list has three entries: 12, then 2 and 1.
            Mp3ProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign12);
            Mp3ProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign2);
            Mp3ProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign1);

            // The web list has three entries: 14, then 2 and 1.
            UrlProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign14);
            UrlProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign2);
            UrlProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign1);

            // The disc list has four entries: 2, 15, 4, 1.
            DvdProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign2);
            DvdProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign15);
            DvdProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign4);
            DvdProductFeatures.Add(Resources.Monetization.FVCMegaPackFeatureNewDesign1);
        }

        #region Implementation of IShoppingCartFeatureProvider

        /// <summary>
        /// The same instance goes to every reader, so an edit made by one caller is seen by all.
        /// </summary>
        public List<string> ProductFeatures { get; }
        public List<string> Mp3ProductFeatures { get; }
        public List<string> UrlProductFeatures { get; }
        public List<string> DvdProductFeatures { get; }
        /// <summary>
        /// Never assigned in this class, so it reads null unless set from outside.
        /// </summary>
        public List<string> SpeedUpProductFeatures { get; set; }

        #endregion
    }
}
