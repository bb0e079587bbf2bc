/*
 * Base for all checkout texts. Subclasses supply the title, description and footer, while the
 * error, success and loading popup messages are fixed resource strings shared by every subclass.
 */
namespace Monetization.Services.TextProviders.Checkout
{
    public abstract class CheckoutTextProviderBase : ICheckoutTextProvider
    {
        public abstract string Title { get;  }
        public abstract string Description { get;  }
        public abstract string CheckoutFooter { get;  }
        public string ErrorPopupText { get; } = Resources.Monetization.StripeCheckoutFailMessageBox;
        public string SuccessPopupText { get; } = Resources.Monetization.StripeCheckoutSuccessMessageBox;
        public string LoadingPopupText { get; } = Resources.Monetization.StripeCheckoutLoadingMessageBox;
    }
}
