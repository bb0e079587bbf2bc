/*
 * Supplies the speed-up Foundling pack's feature entries and its extra-features title. Each entry
 * carries a highlight flag that later rendering can use. Both values are fixed in the constructor.
 * The PackFeaturesTextProviderExtension methods read PackFeatures to build the business, full and
 * short variants.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class MegaPackSpeedUpFoundlingFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public MegaPackSpeedUpFoundlingFeaturesTextProvider()
        {
            // The title is read once, at construction, and never refreshed.
            ExtraFeaturesTitle = Resources.Monetization.FVCMegaPackNewDesignExtraFeaturesTitle;

            // The first four entries, Foundling items 4, 7, 1 and 2, are highlighted, and the last
            // three leave IsHighlighted at its default. GetShortListFeatures keeps this split,
            // while GetBusinessFeatures and GetFullStandartFeatures highlight all of them.
            PackFeatures = new List<PackFeature>
            {
                new PackFeature {FeatureText = Resources.Monetization.FoundlingMegaPackFeatureNewDesign4, IsHighlighted = true},
                new PackFeature {FeatureText = Resources.Monetization.FoundlingMegaPackFeatureNewDesign7, IsHighlighted = true},
                new PackFeature {FeatureText = Resources.Monetization.FoundlingMegaPackFeatureNewDesign1, IsHighlighted = true},
                new PackFeature {FeatureText = Resources.Monetization.FoundlingMegaPackFeatureNewDesign2, IsHighlighted = true},
                new PackFeature {FeatureText = Resources.Monetization.FoundlingMegaPackFeatureNewDesign3},
                new PackFeature {FeatureText = Resources.Monetization.FoundlingMegaPackFeatureNewDesign5},
                new PackFeature {FeatureText = Resources.Monetization.FoundlingMegaPackFeatureNewDesign6},
            };
        }

        #region Implementation of IPackFeaturesTextProvider

        public string ExtraFeaturesTitle { get; }
        /// <summary>
        /// The getter returns the same list every time, so a caller that edits it changes what
        /// every later reader and extension method sees.
        /// </summary>
        public List<PackFeature> PackFeatures { get; }

        #endregion
    }
}
