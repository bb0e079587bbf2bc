/*
 * Builds a checkout description that lists every plan benefit as a bulleted block under a title,
 * picking the Foundling or the other list by build toggle. Title and footer are empty.
 */
using System.Collections.Generic;
using System.Text;
using Monetization.Payments;

namespace Monetization.Services.TextProviders.Checkout
{
    public class AllFeaturesCheckoutTextProvider : CheckoutTextProviderBase
    {
        /// <summary>
        /// Static, and initialised before any instance is constructed. The order here is the order
        /// shown at checkout.
        /// </summary>
        private static readonly List<string> AllFeatureList = new List<string>
        {
            Resources.Monetization.FVCMegaPackFeatureNewDesign1,
            Resources.Monetization.FVCMegaPackFeatureNewDesign2,
            Resources.Monetization.FVCMegaPackFeatureNewDesign9,
            Resources.Monetization.FVCMegaPackFeatureNewDesign10,
            Resources.Monetization.FVCMegaPackFeatureNewDesign6,
            Resources.Monetization.FVCMegaPackFeatureNewDesign7,
            Resources.Monetization.FVCMegaPackFeatureNewDesign8,
            Resources.Monetization.FVCMegaPackFeatureNewDesign4,
        };
        private static readonly List<string> AllFoundlingFeatureList = new List<string>
        {
            Resources.Monetization.FoundlingMegaPackFeatureNewDesign7,
            Resources.Monetization.FoundlingMegaPackFeatureNewDesign1,
            Resources.Monetization.FoundlingMegaPackFeatureNewDesign2,
            Resources.Monetization.FoundlingMegaPackFeatureNewDesign3,
            Resources.Monetization.FoundlingMegaPackFeatureNewDesign4,
            Resources.Monetization.FoundlingMegaPackFeatureNewDesign5,
            Resources.Monetization.FoundlingMegaPackFeatureNewDesign6,
        };

        public AllFeaturesCheckoutTextProvider()
        {
            string featureList;
            if (Toggling.Configuration.IsEnabled<Toggling.FoundlingBuildConfigToggle>())
            {
                // Join inserts a newline and a dash only between items: a, b, c becomes a, then
                // newline-dash b, then newline-dash c. The dash added below covers the first item.
                featureList = string.Join("\n- ", AllFoundlingFeatureList);
            }
            else
            {
                featureList = string.Join("\n- ", AllFeatureList);
            }

            var description = new StringBuilder(Resources.Monetization.InappCheckoutAllProductFeaturesTitle);
            // The two newlines leave one blank line before the special-offer text.
            description.Append('\n').Append("- " + featureList).Append("\n\n")
                .Append(Resources.Monetization.InappCheckoutSpecialOffer);
            Description = description.ToString();
        }

        public override string Title => string.Empty;
        public override string Description { get; }
        public override string CheckoutFooter => string.Empty;
    }
}
