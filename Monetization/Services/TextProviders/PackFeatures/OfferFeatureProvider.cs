/*
 * Produces the ordered list of benefit lines, each flagged highlighted or plain, for one offer
 * kind and one entry route. Provide maps the offer kind to one of four private builders. Each
 * builder switches on the route and returns a newly built list. Provide then edits that list in a
 * fixed order: a split test may append the business line, a build toggle may drop the
 * FVCMegaPackFeatureNewDesign14 entry, and a survey check may insert a highlighted
 * FVCMegaPackFeatureNewDesign0 entry near the top and drop FVCMegaPackFeatureNewDesign14 too. The
 * injected survey detector is the only stored state; the toggles and the split test are queried on
 * every call.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Services;
using Monetization.Payments;
using SplitTesting;
using SplitTesting.Tests;
using Toggling;

namespace Monetization.Services.TextProviders.PackFeatures
{
    /// <summary>
    /// Holds nothing but the readonly detector, so one instance can serve any number of calls.
    /// Every list it returns is new, so a caller may change it without affecting later results.
    /// </summary>
    public class OfferFeatureProvider : IOfferFeatureProvider
    {
        /// <summary>
        /// Consulted only inside Provide, and only when FoundlingBuildConfigToggle is off. Its
        /// answer decides whether FVCMegaPackFeatureNewDesign0 is added and
        /// FVCMegaPackFeatureNewDesign14 removed.
        /// </summary>
        private readonly IFileCountSurveyDetector _fileCountSurveyDetector;

        /// <summary>
        /// The detector is stored without a null check. A null one fails later, with a
        /// NullReferenceException, and only when Provide reaches the survey check with
        /// FoundlingBuildConfigToggle off.
        /// </summary>
        public OfferFeatureProvider(IFileCountSurveyDetector fileCountSurveyDetector)
        {
            _fileCountSurveyDetector = fileCountSurveyDetector;
        }

        /// <summary>
        /// Returns the final list for one offer screen. The survey entry is inserted by index,
        /// which relies on every Business list putting BusinessPackFeature first. Both
        /// FVCMegaPackFeatureNewDesign14 removals run after the business line is appended, and the
        /// second one after the survey insert, so no later step brings that entry back. An offer
        /// kind or route that the switches do not list ends the call with
        /// ArgumentOutOfRangeException.
        /// </summary>
        public List<PackFeature> Provide(OfferType offerType, OfferwallTunnel offerwallTunnel)
        {
            List<PackFeature> features;

            // Every builder except the Business one serves two offer kinds or more. Trial,
            // ClickToTrialOneDollar and the one-week trial subscription share the trial lists, Subscription20Percent shares the
            // subscription lists, and EducationalDiscount shares the lifetime lists. Editing one
            // builder therefore changes the screens of both kinds it serves.
            switch (offerType)
            {
                // These kinds get lists in which only the leading few entries are highlighted.
                case OfferType.Trial:
                case OfferType.ClickToTrialOneDollar:
                case OfferType.SubscriptionWeek:
                    features = ProvideTrialFeatures(offerwallTunnel);
                    break;

                // Subscription lists highlight every entry.
                case OfferType.SubscriptionMonth:
                case OfferType.Subscription20Percent:
                    features = ProvideSubscriptionFeatures(offerwallTunnel);
                    break;

                // The lifetime lists hold the same entries, order and highlighting as the
                // subscription lists, so for now these kinds render the same benefits.
                case OfferType.Unlimited:
                case OfferType.EducationalDiscount:
                    features = ProvideLifetimeFeatures(offerwallTunnel);
                    break;

                // Business gets the lifetime list with a highlighted BusinessPackFeature put in
                // front. The survey step below depends on that first position.
                case OfferType.Business:
                    features = ProvideBusinessFeatures(offerwallTunnel);
                    break;

                // Any other OfferType value throws rather than returning an empty list. That
                // includes a value added to the enum but not listed here, or an integer cast to
                // OfferType.
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(offerType), offerType, null);
            }

            // The split test is queried on every call, and nothing here caches its answer.
            bool isBusiness2020AdKitEnabled = SplitTests.Get<BusinessOffer299SplitTest>()
                .AddedAndRolledWith(BusinessOffer299SplitTest.Groups.Enabled);

            // Business lists already start with BusinessPackFeature, so the check against
            // OfferType.Business keeps that line from appearing twice. For every other kind the
            // line goes last and is unhighlighted. Example: the trial Common list grows from
            // 8 to 9 entries.
            if (isBusiness2020AdKitEnabled && offerType != OfferType.Business)
            {
                // IsHighlighted is left at its default of false, so this appended line is always
                // plain.
                features.Add(new PackFeature {FeatureText = Resources.Monetization.BusinessPackFeature});
            }

            // When DownloadEnabledBuildConfigToggle is off, every entry whose text equals
            // FVCMegaPackFeatureNewDesign14 is dropped, highlighted or not. Matching is by string
            // value, so any other resource with identical text would be dropped as well. Example:
            // the subscription PasteUrlOffer list loses its first entry and shrinks from 8 to 7,
            // which leaves FVCMegaPackFeatureNewDesign2 first. The DvdOffer and
            // Mp3Offer lists hold no such entry and pass through unchanged.
            if (!Configuration.IsEnabled<DownloadEnabledBuildConfigToggle>())
            {
                // Where and ToList build a new list, so the variable is rebound instead of the
                // builder's list being edited in place.
                features = features.Where(f => f.FeatureText != Resources.Monetization.FVCMegaPackFeatureNewDesign14)
                    .ToList();
            }

            // All three conditions must hold: FoundlingBuildConfigToggle off, the survey detected,
            // and a route other than PasteUrlOffer. The && chain short-circuits, so the detector is
            // never queried when the Foundling toggle is on. Because PasteUrlOffer is excluded,
            // that route keeps its leading FVCMegaPackFeatureNewDesign14 entry unless the download
            // toggle step above already removed it.
            if (!Configuration.IsEnabled<FoundlingBuildConfigToggle>() &&
                _fileCountSurveyDetector.IsMultipleFilesSurveyDetect() &&
                offerwallTunnel != OfferwallTunnel.PasteUrlOffer)
            {
                // Business lists begin with BusinessPackFeature, so index 1 puts the new entry
                // right after it; every other kind inserts at index 0. The business line appended
                // by the split test sits at the end, so it shifts neither index.
                int index = offerType == OfferType.Business ? 1 : 0;

                // Worked trace for Subscription on Common, with the split test in its
                // Enabled group and the download toggle on. The builder gives 8 entries,
                // BusinessPackFeature makes 9, this insert makes 10, and the removal below leaves
                // 9. The result is FVCMegaPackFeatureNewDesign0, then the entries ending 2, 1, 9,
                // 10, 7, 8 and 4, then BusinessPackFeature.
                features.Insert(index, new PackFeature
                {
                    FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign0,
                    IsHighlighted = true,
                });
                // This removal runs even when the download toggle is on, so a detected survey
                // always strips FVCMegaPackFeatureNewDesign14 here. If the earlier filter already
                // ran, this one finds nothing more to remove.
                features = features.Where(f => f.FeatureText != Resources.Monetization.FVCMegaPackFeatureNewDesign14)
                    .ToList();
            }

            // The result is never null. Across all kinds, routes and flag combinations it holds
            // between 7 entries (the trial DvdOffer list untouched) and 10 (a
            // non-business Mp3Offer list with both the business line and the survey entry
            // added).
            return features;
        }

        /// <summary>
        /// Trial lists highlight only the first two to four entries; the rest stay plain through
        /// the default of IsHighlighted. Each case builds a new list on every call. Every route
        /// holds the entries ending 2, 1, 9, 10, 8 and 4. The routes differ in which entry leads
        /// and in whether 14, 7, 15 or 12 appear.
        /// </summary>
        private List<PackFeature> ProvideTrialFeatures(OfferwallTunnel offerwallTunnel)
        {
            switch (offerwallTunnel)
            {
                // Two highlighted entries, then six plain ones. This is the only trial list where
                // FVCMegaPackFeatureNewDesign14 sits in a plain position, so removing it leaves
                // the highlighted pair untouched.
                case OfferwallTunnel.Common:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign14
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                        },
                    };

                // Seven entries, the shortest trial list. It holds FVCMegaPackFeatureNewDesign15,
                // lacks 14 and 7, and moves FVCMegaPackFeatureNewDesign4 up among four highlighted
                // entries.
                case OfferwallTunnel.DvdOffer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign15,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8
                        },
                    };

                // Leads with a highlighted FVCMegaPackFeatureNewDesign12 and holds no
                // FVCMegaPackFeatureNewDesign14, so neither removal in Provide changes it.
                case OfferwallTunnel.Mp3Offer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign12,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                        },
                    };

                // Leads with a highlighted FVCMegaPackFeatureNewDesign14. When the download toggle
                // is off, Provide removes it, leaving two highlighted entries at the top. The
                // survey step never runs for this route.
                case OfferwallTunnel.PasteUrlOffer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign14,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                        },
                    };

                // Every builder ends in this same default, so a new route must be added to all
                // four builders or it throws.
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(offerwallTunnel), offerwallTunnel, null);
            }
        }

        /// <summary>
        /// For each route these lists hold the same entries in the same order as the trial lists,
        /// but every entry is highlighted. ProvideLifetimeFeatures returns identical content, so
        /// changing one builder without the other makes the two offer kinds diverge.
        /// </summary>
        private List<PackFeature> ProvideSubscriptionFeatures(OfferwallTunnel offerwallTunnel)
        {
            switch (offerwallTunnel)
            {
                // Eight entries, all highlighted, with FVCMegaPackFeatureNewDesign14 in the fifth
                // position.
                case OfferwallTunnel.Common:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign14,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                    };

                // Seven entries, all highlighted and free of FVCMegaPackFeatureNewDesign14, so the
                // download toggle has no effect on this route.
                case OfferwallTunnel.DvdOffer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign15,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                    };

                // Eight entries led by FVCMegaPackFeatureNewDesign12. With the survey detected and
                // the business line added, it reaches the maximum of 10.
                case OfferwallTunnel.Mp3Offer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign12,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                    };

                // Like the trial PasteUrlOffer list but fully highlighted. Losing the leading
                // FVCMegaPackFeatureNewDesign14 leaves FVCMegaPackFeatureNewDesign2 first.
                case OfferwallTunnel.PasteUrlOffer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign14,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                    };

                default:
                    throw new System.ArgumentOutOfRangeException(nameof(offerwallTunnel), offerwallTunnel, null);
            }
        }

        /// <summary>
        /// Serves Lifetime and EducationalDiscount. For every route the list matches the
        /// subscription list entry for entry, all highlighted, and is built anew on each call.
        /// </summary>
        private List<PackFeature> ProvideLifetimeFeatures(OfferwallTunnel offerwallTunnel)
        {
            switch (offerwallTunnel)
            {
                case OfferwallTunnel.Common:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign14,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                    };

                case OfferwallTunnel.DvdOffer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign15,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                    };

                case OfferwallTunnel.Mp3Offer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign12,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                    };

                case OfferwallTunnel.PasteUrlOffer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign14,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                    };

                default:
                    throw new System.ArgumentOutOfRangeException(nameof(offerwallTunnel), offerwallTunnel, null);
            }
        }

        /// <summary>
        /// Each list here is the lifetime list for the same route with a highlighted
        /// BusinessPackFeature in front, so every list starts with it. Provide relies on that when
        /// it inserts the survey entry at index 1 and when it skips appending a second business
        /// line. The attribute names BusinessOffer299SplitTest, the same test Provide queries.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(BusinessOffer299SplitTest))]
        private List<PackFeature> ProvideBusinessFeatures(OfferwallTunnel offerwallTunnel)
        {
            switch (offerwallTunnel)
            {
                // Nine entries. With the survey detected, FVCMegaPackFeatureNewDesign0 lands
                // second and FVCMegaPackFeatureNewDesign14 is removed, so the count stays 9.
                case OfferwallTunnel.Common:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.BusinessPackFeature,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign14,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                    };

                // Eight entries, with no FVCMegaPackFeatureNewDesign14 to remove.
                case OfferwallTunnel.DvdOffer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.BusinessPackFeature,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign15,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                    };

                // Nine entries. The survey insert raises this to 10, the largest list Provide can
                // return.
                case OfferwallTunnel.Mp3Offer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.BusinessPackFeature,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign12,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                    };

                // When either removal applies, FVCMegaPackFeatureNewDesign14 at index 1 is removed
                // and BusinessPackFeature stays first.
                case OfferwallTunnel.PasteUrlOffer:
                    return new List<PackFeature>
                    {
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.BusinessPackFeature,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign14,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                            IsHighlighted = true,
                        },
                        new PackFeature
                        {
                            FeatureText = Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                            IsHighlighted = true,
                        },
                    };

                default:
                    throw new System.ArgumentOutOfRangeException(nameof(offerwallTunnel), offerwallTunnel, null);
            }
        }
    }
}
