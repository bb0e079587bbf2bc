/*
 * Declares a contract of eleven get-only strings with no setters, so callers can only read the
 * texts and each implementer decides where they come from.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    // The texts of a pack's purchase form.
    public interface IPackFormsTextProvider
    {
        string PurchaseHeader { get; }
        string PurchaseBodyTopText { get; }
        string PurchaseBodyDescriptionText { get; }
        string PurchaseBodyAdditionalDescriptionText { get; }
        /// <summary>
        /// The unlimited, weekly and monthly offers each get their own text.
        /// </summary>
        string DescriptionTextForUnlimitedOffer { get; }
        string DescriptionTextForWeekSubscriptionOffer { get; }
        string DescriptionTextForMonthSubscriptionOffer { get; }
        string BusinessPackSubheader { get; }
        string ExtraFeaturesTitle { get; }
        string PayPalButtonText { get; }
        string PayWithCardButtonText { get; }
    }
}
