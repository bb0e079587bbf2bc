/*
 * The checkout texts and the factory that picks them by offer, as CheckoutTextProviderBase
 * implements them and CheckoutTextProviderFactory hands them out.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.Checkout
{
    public interface ICheckoutTextProvider
    {
        string Title { get; }
        string Description { get; }
        string CheckoutFooter { get; }
        string ErrorPopupText { get; }
        string SuccessPopupText { get; }
        string LoadingPopupText { get; }
    }

    public interface ICheckoutTextProviderFactory
    {
        ICheckoutTextProvider GetTextProvider(IOffer offer);
    }
}
