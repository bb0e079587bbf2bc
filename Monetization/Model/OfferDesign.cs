namespace Monetization.Model
{
    // The look of the offer panel.
    public enum OfferDesign
    {
        Default,
        TrialMegaPackEverywhere,
        BusinessOfferButton
    }

    public enum PaymentButtonCountsVariants
    {
        OneButton,
        TwoButtons
    }
}
