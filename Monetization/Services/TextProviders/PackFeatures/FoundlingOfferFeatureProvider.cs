/*
 * Builds the ordered feature list shown for a lifetime offer. Provide picks a builder by offer
 * type, related pairs of types share one builder, and unknown types throw. Every builder creates a
 * fresh list of seven resource-backed lines in the same order and, when the playlist download
 * toggle is on, inserts an eighth line at index 4. The builders differ only in highlighting: trial
 * offers highlight the first three lines, and every other offer highlights all lines. Nothing is
 * cached, so callers own the returned list and may change it.
 */
using System;
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    using Monetization.Payments;
    using Resources = Monetization.Resources.Monetization;

    public partial class FoundlingOfferFeatureProvider : IOfferFeatureProvider
    {
        /// <summary>
        /// Returns the list from the chosen builder; for example, LifetimeStandard and
        /// LifetimeIntroductory both yield the fully highlighted lifetime list, while
        /// LifetimeBusinessSix has its own builder.
        /// </summary>
        public List<PackFeature> Provide(OfferType offerType, OfferwallTunnel offerwallTunnel)
        {
            List<PackFeature> features;

            switch (offerType)
            {
                case OfferType.LifetimeSoftbounceTrial:
                case OfferType.LifetimeSoftbounceTrialSix:
                    features = ProvideTrialFeatures(offerwallTunnel);
                    break;
                case OfferType.LifetimeSubscription:
                case OfferType.LifetimeSubscriptionSix:
                    features = ProvideSubscriptionFeatures(offerwallTunnel);
                    break;
                case OfferType.LifetimeStandard:
                case OfferType.LifetimeIntroductory:
                    features = ProvideLifetimeFeatures(offerwallTunnel);
                    break;
                case OfferType.LifetimeBusinessSix:
                    features = ProvideBusinessFeatures(offerwallTunnel);
                    break;
                // Any OfferType member not listed above lands here and throws with the offending
                // value, rather than returning an empty list.
                default:
                    throw new ArgumentOutOfRangeException("offerType", offerType, null);
            }

            return features;
        }

        /// <summary>
        /// Only the first three lines are highlighted here; the remaining four render as plain
        /// entries.
        /// </summary>
        private List<PackFeature> ProvideTrialFeatures(OfferwallTunnel offerwallTunnel)
        {
            var features = new List<PackFeature>()
            {
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign7, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign1, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign2, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign3},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign4},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign5},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign6}
            };

            // The toggle is read on every call, so the list length, seven or eight, follows its
            // state at that moment.
            if (Toggling.IncompleteFeatures.IsEnabled<Toggling.PlaylistsDownloadFeature>())
            {
                // Index 4 puts the playlist line after NewDesign3 and before NewDesign4, giving
                // the order 7,1,2,3,8,4,5,6; IsHighlighted is left unset so it matches the plain
                // lines around it.
                features.Insert(4, new PackFeature()
                {
                    FeatureText = Resources.FoundlingMegaPackFeatureNewDesign8
                });
            }

            return features;
        }

        /// <summary>
        /// These are the same seven lines as the trial list, but every one is highlighted. The
        /// content matches ProvideLifetimeFeatures item for item, so an edit to one must be copied
        /// to the other to keep them alike.
        /// </summary>
        private List<PackFeature> ProvideSubscriptionFeatures(OfferwallTunnel offerwallTunnel)
        {
            var features = new List<PackFeature>()
            {
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign7, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign1, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign2, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign3, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign4, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign5, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign6, IsHighlighted = true}
            };

            if (Toggling.IncompleteFeatures.IsEnabled<Toggling.PlaylistsDownloadFeature>())
            {
                // The inserted line is highlighted too, so the whole list stays highlighted.
                features.Insert(4, new PackFeature()
                {
                    FeatureText = Resources.FoundlingMegaPackFeatureNewDesign8,
                    IsHighlighted = true
                });
            }

            return features;
        }

        private List<PackFeature> ProvideLifetimeFeatures(OfferwallTunnel offerwallTunnel)
        {
            var features = new List<PackFeature>()
            {
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign7, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign1, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign2, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign3, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign4, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign5, IsHighlighted = true},
                new PackFeature() {FeatureText = Resources.FoundlingMegaPackFeatureNewDesign6, IsHighlighted = true}
            };
            
            if (Toggling.IncompleteFeatures.IsEnabled<Toggling.PlaylistsDownloadFeature>())
            {
                // The insertion point is the same as in the other builders, which keeps the
                // playlist line fifth in every offer.
                features.Insert(4, new PackFeature()
                {
                    FeatureText = Resources.FoundlingMegaPackFeatureNewDesign8,
                    IsHighlighted = true
                });
            }

            return features;
        }
    }
}
