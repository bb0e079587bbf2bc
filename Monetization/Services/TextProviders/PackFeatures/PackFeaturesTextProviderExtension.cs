/*
 * Derives three variants of a pack's feature list from IPackFeaturesTextProvider.PackFeatures,
 * each with the business-pack line added. The variants differ in whether the business line comes
 * first or last and whether entries are copied with highlighting forced on. A null PackFeatures
 * makes each method throw, from Select or from the List constructor.
 */
using System.Collections.Generic;
using System.Linq;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public static class PackFeaturesTextProviderExtension
    {
        /// <summary>
        /// The highlighted business line comes first, followed by highlighted copies of every
        /// provider entry. With the seven speed-up Foundling entries, this gives eight entries, all
        /// highlighted.
        /// </summary>
        public static List<PackFeature> GetBusinessFeatures(this IPackFeaturesTextProvider provider)
        {

            var features = new List<PackFeature>
            {
                new PackFeature
                {
                    FeatureText = Resources.Monetization.BusinessPackFeature,
                    IsHighlighted = true,
                }
            };
            // Select builds new PackFeature objects, so the provider's own entries and their flags
            // stay unchanged. Only FeatureText and IsHighlighted are carried over.
            features.AddRange(
                provider.PackFeatures.Select(
                    f => new PackFeature
                    {
                        FeatureText = f.FeatureText,
                        IsHighlighted = true
                    }));

            return features;

        }

        /// <summary>
        /// Returns highlighted copies of every provider entry, with a non-highlighted business line
        /// appended at the end. Seven entries in gives eight out.
        /// </summary>
        public static List<PackFeature> GetFullStandartFeatures(this IPackFeaturesTextProvider provider)
        {
            return new List<PackFeature>(provider.PackFeatures.Select(
                f => new PackFeature
                     {
                         FeatureText = f.FeatureText,
                         IsHighlighted = true
                     }))
            {
                // A collection initializer runs Add after the constructor has copied the sequence,
                // so this business line always ends up last.
                new PackFeature
                {
                    FeatureText = Resources.Monetization.BusinessPackFeature,
                }
            };
        }

        /// <summary>
        /// Keeps the provider's entries and their own highlight flags, then appends a
        /// non-highlighted business line. For the speed-up Foundling pack, that gives four
        /// highlighted entries followed by four that are not.
        /// </summary>
        public static List<PackFeature> GetShortListFeatures(this IPackFeaturesTextProvider provider)
        {
            // The list copy holds the same PackFeature objects as the provider, so changing an
            // entry here also changes it in provider.PackFeatures.
            return new List<PackFeature>(provider.PackFeatures)
            {
                new PackFeature
                {
                    FeatureText = Resources.Monetization.BusinessPackFeature,
                }
            };
        }
    }
}
