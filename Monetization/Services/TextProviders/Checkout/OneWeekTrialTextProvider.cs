/*
 * Builds the trial checkout description and footer once per instance. It chooses between two fixed
 * benefit sets by FoundlingBuildConfigToggle; the title is always empty.
 */
using System.Text;
using Monetization.Payments;
using Toggling;

namespace Monetization.Services.TextProviders.Checkout
{
    public class OneWeekTrialTextProvider : CheckoutTextProviderBase
    {
        public OneWeekTrialTextProvider()
        {
            string offerSpecialFeatures;
            // Each line starts with a dash, and every line after the first is preceded by a
            // newline, so the block has no trailing newline.
            if (Configuration.IsEnabled<FoundlingBuildConfigToggle>())
            {
                offerSpecialFeatures = new StringBuilder()
                    .Append(string.Format("- {0}", Resources.Monetization.FoundlingMegaPackFeatureNewDesign7))
                    .Append(string.Format("\n- {0}", Resources.Monetization.FoundlingMegaPackFeatureNewDesign1))
                    .Append(string.Format("\n- {0}", Resources.Monetization.FoundlingMegaPackFeatureNewDesign2))
                    .ToString();
            }
            else
            {
                offerSpecialFeatures = new StringBuilder()
                    .Append(string.Format("- {0}", Resources.Monetization.FVCMegaPackFeatureNewDesign1))
                    .Append(string.Format("\n- {0}", Resources.Monetization.FVCMegaPackFeatureNewDesign2))
                    .ToString();
            }

            var description = new StringBuilder(Resources.Monetization.InappCheckoutTwoProductFeaturesTitle);
            // Example for a non-Foundling build: the title, a newline, the two bulleted lines,
            // then four newlines, which leave three blank lines before InappCheckoutSpecialOffer.
            description.Append('\n').Append(offerSpecialFeatures).Append("\n\n\n\n")
                .Append(Resources.Monetization.InappCheckoutSpecialOffer);

            Description = description.ToString();

            // The footer is three resource texts on separate lines, with no trailing newline.
            var footer = new StringBuilder(Resources.Monetization.InappCheckoutPromoDescription);
            footer.Append('\n').Append(Resources.Monetization.InappCheckoutFinishChargeDescription).Append('\n')
                .Append(Resources.Monetization.InappCheckoutCancelTrialDescription);

            CheckoutFooter = footer.ToString();

        }

        public override string Title => string.Empty;
        public override string Description { get; }
        public override string CheckoutFooter { get; }
    }
}
