/*
 * Gives every product type the same eight feature texts, led by item 0, through one private helper
 * that the constructor calls four times. SpeedUpProductFeatures is left null.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.ShoppingCart.FeatureProviders
{
    public class ShoppingCartAllFeatureFileCountSurveyFeatureProvider : IShoppingCartFeatureProvider
    {
        public ShoppingCartAllFeatureFileCountSurveyFeatureProvider()
        {
            // Each call to the helper builds a fresh list, so the four properties hold separate
            // instances and editing one leaves the others unchanged.
            ProductFeatures = GetSecondConversionFeatureList();
            Mp3ProductFeatures = GetSecondConversionFeatureList();
            UrlProductFeatures = GetSecondConversionFeatureList();
            DvdProductFeatures = GetSecondConversionFeatureList();
        }

        /// <summary>
        /// Returns a new list on every call, ordered 0, 2, 1, 9, 10, 7, 8, 4.
        /// </summary>
        private List<string> GetSecondConversionFeatureList()
        {
            var featureList = new List<string>{
                Resources.Monetization.FVCMegaPackFeatureNewDesign0,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4
            };

            return featureList;
        }

        #region Implementation of IShoppingCartFeatureProvider

        public List<string> ProductFeatures { get; }
        public List<string> Mp3ProductFeatures { get; }
        public List<string> UrlProductFeatures { get; }
        public List<string> DvdProductFeatures { get; }
        /// <summary>
        /// This property is never set here, so it reads null unless a caller assigns it.
        /// </summary>
        public List<string> SpeedUpProductFeatures { get; set; }

        #endregion
    }
}
