/*
 * Opens payment links inside the app. One overload takes a stand-by link and reports completion
 * through an out flag.
 */
namespace Monetization.Payments
{
    public interface IInAppOpener
    {
        void OpenInApp(string primaryPaymentLink, IPaymentInfo paymentInfo, string paymentSystemTwoLetters);

        void OpenInApp(string primaryPaymentLink, string standByPaymentLink, IPaymentInfo paymentInfo, out bool isCompleted);
    }
}
