/*
 * Gives every product type the same three one-week-trial texts, items 0, 1 and 2. All four
 * properties end up pointing at a single list instance. SpeedUpProductFeatures is left null.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureProviders
{
    public class ShoppingCartOneWeekTrialFileCountSurveyFeatureProvider : IShoppingCartFeatureProvider
    {
        public ShoppingCartOneWeekTrialFileCountSurveyFeatureProvider()
        {
            ProductFeatures = new List<string>();
            Mp3ProductFeatures = new List<string>();
            UrlProductFeatures = new List<string>();
            DvdProductFeatures = new List<string>();

            // This list is the one instance behind all four properties, so items 0, 1 and 2 are
            // what every product type shows.
            var commonFeatureList = new List<string>
            {
                Resources.Monetization.FVCMegaPackFeatureNewDesign0,
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2
            };

            // These are four references to one object. Adding to Mp3ProductFeatures, for example,
            // also changes ProductFeatures, UrlProductFeatures and DvdProductFeatures.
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
        /// Not set in the constructor, so the value stays null until assigned from outside.
        /// </summary>
        public List<string> SpeedUpProductFeatures { get; set; }

        #endregion
    }
}
