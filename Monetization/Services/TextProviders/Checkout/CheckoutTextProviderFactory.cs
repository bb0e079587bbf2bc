/*
 * Maps a purchased offer's product to shared checkout texts. Listed trial products get the trial
 * texts, listed monthly products get the subscription texts, and every other product gets the
 * lifetime texts.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.Checkout
{
    public class CheckoutTextProviderFactory : ICheckoutTextProviderFactory
    {
        public ICheckoutTextProvider GetTextProvider(IOffer offer)
        {
            // offer must not be null, since Product is read without a check.
            // Business2020TrialSubscription counts as a trial here.
            switch (offer.Product)
            {
                case Products.RegularIVMegaTwoWeeksTrialSubscriptionPreConversion:
                case Products.RegularIVMegaTwoWeeksTrialSubscriptionPostConversion:
                case Products.RegularIVMegaTwoWeeksTrialSubscriptionPreConversionSpecial:
                case Products.Business2020TrialSubscription:
                case Products.DravotoOneWeekTrialSubscriptionPreConversion:
                case Products.DravotoOneWeekTrialSubscriptionPostConversion:
                case Products.DravotoOneWeekTrialSubscriptionPreConversionSpecial:
                    return CheckoutTextProvider.OneWeekTrial;

                case Products.DravotoDLMega201905PreConversionMonthWithDiscount:
                case Products.DravotoDLMega201905PostConversionMonthWithDiscount:
                case Products.DravotoDLMega201905PreConversionMonthWithoutDiscount:
                case Products.DravotoDLMega201905PostConversionMonthWithoutDiscount:
                case Products.Fl20230123SubscriptionMonthly:
                    return CheckoutTextProvider.MonthSubscription;

                // Other business products, and any product not listed, fall through to Lifetime.
                default:
                    return CheckoutTextProvider.Lifetime;

            }


        }
    }
}
