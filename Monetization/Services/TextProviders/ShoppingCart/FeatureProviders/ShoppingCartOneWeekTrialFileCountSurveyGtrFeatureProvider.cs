/*
 * Matches ShoppingCartOneWeekTrialFileCountSurveyFeatureProvider line for line. Every product type
 * gets the same three texts, items 0, 1 and 2, and all four properties point at one shared list.
 * SpeedUpProductFeatures is left null.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureProviders
{
    public class ShoppingCartOneWeekTrialFileCountSurveyGtrFeatureProvider : IShoppingCartFeatureProvider
    {
        public ShoppingCartOneWeekTrialFileCountSurveyGtrFeatureProvider()
        {
            ProductFeatures = new List<string>();
            Mp3ProductFeatures = new List<string>();
            UrlProductFeatures = new List<string>();
            DvdProductFeatures = new List<string>();

            // A single instance serves all four product types, with item 0 first.
            var commonFeatureList = new List<string>
            {
                Resources.Monetization.FVCMegaPackFeatureNewDesign0,
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2
            };

            // All four properties alias this one list, so a change made through any property is
            // visible through the others.
            ProductFeatures = commonFeatureList;
            Mp3ProductFeatures = commonFeatureList;
            UrlProductFeatures = commonFeatureList;
            DvdProductFeatures = commonFeatureList;
        }

        #region Implementation of IShoppingCartFeatureProvider

        public List<string> ProductFeatures { get; }
        public List<string> Mp3ProductFeatures { get; }
        public List<string> UrlProductFeatures { get; }
        public List<string> DvdProductFeatures { get; }
        /// <summary>
        /// This property is never set here and reads null unless a caller assigns it.
        /// </summary>
        public List<string> SpeedUpProductFeatures { get; set; }

        #endregion
    }
}
