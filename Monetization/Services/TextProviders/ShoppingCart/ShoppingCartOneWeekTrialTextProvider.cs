/*
 * Serves the one-week-trial checkout texts as read-only properties that read the Monetization
 * resources on every access, so the class holds no state and every instance returns the same
 * strings.
 */
namespace Monetization.Services.TextProviders.ShoppingCart
{
    public class ShoppingCartOneWeekTrialTextProvider
    {
        public string InAppCheckoutTwoProductFeaturesTitle
        {
            get { return Resources.Monetization.InappCheckoutTwoProductFeaturesTitle; }
        }
        public string Mp3InAppCheckoutTwoProductFeaturesTitle
        {
            // Every "2" character in the two-product title becomes "3", not only the first one, so
            // any other 2 in a translation changes as well; the string is rebuilt on each read.
            get { return Resources.Monetization.InappCheckoutTwoProductFeaturesTitle.Replace("2", "3"); }
        }

        public string InAppCheckoutPartialProductFeaturesTitle
        {
            get { return Resources.Monetization.InappCheckoutPartialProductFeaturesTitle; }
        }

        public string InAppCheckoutSpecialOffer
        {
            get { return Resources.Monetization.InappCheckoutSpecialOffer; }
        }

        public string InAppCheckoutPromoDescription
        {
            get { return Resources.Monetization.InappCheckoutPromoDescription; }
        }

        public string InAppCheckoutFinishChargeDescription
        {
            get { return Resources.Monetization.InappCheckoutFinishChargeDescription; }
        }

        [SplitTesting.ShouldBeRemovedWithExperiment(typeof(SplitTesting.Tests.ChangingEmailsWithPelriRenGiftSplitTest))]
        public string InAppCheckoutFinishOneTimeChargeDescription
        {
            get { return Resources.Monetization.InappCheckoutFinishOneTimeChargeDescription; }
        }

        public string InAppCheckoutCancelTrialDescription
        {
            get { return Resources.Monetization.InappCheckoutCancelTrialDescription; }
        }

        /// <summary>
        /// The property name differs from its resource key, InappCheckoutBuyWeekTrial, so search by
        /// the key when editing the shown text.
        /// </summary>
        public string InappCheckoutBuyWeekTrialSpecialOffer
        {
            get { return Resources.Monetization.InappCheckoutBuyWeekTrial; }
        }
    }
}
