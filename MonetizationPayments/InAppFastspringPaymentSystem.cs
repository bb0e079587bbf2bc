/*
 * Opens an in-app checkout in three steps: build a link for the payment, report the payment
 * session to analytics when a sender is present, then pass the link to the opener. The overload
 * with a completion flag also builds a stand-by link and returns whatever the opener reports
 * through the out parameter.
 */
using Common.Tools;

namespace Monetization.Payments
{
    public class InAppFastspringPaymentSystem : IPaymentSystemWithResult
    {
        private readonly ILinkGenerator _primaryLinkGenerator;
        private readonly ILinkGenerator _standByLinkGenerator;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        private readonly IInAppOpener _inAppOpener;

        public InAppFastspringPaymentSystem(ILinkGenerator primaryLinkGenerator, ILinkGenerator standByLinkGenerator, IWebPaymentAnalyticsSender paymentAnalyticsSender, IInAppOpener inAppOpener)
        {
            _primaryLinkGenerator = primaryLinkGenerator;
            _standByLinkGenerator = standByLinkGenerator;
            _paymentAnalyticsSender = paymentAnalyticsSender;
            _inAppOpener = inAppOpener;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            var link = _primaryLinkGenerator.GenerateLinkFor(paymentInfo);
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);
            _inAppOpener.OpenInApp(link, paymentInfo, "FS");
        }

        public void Pay(IPaymentInfo paymentInfo, out bool isPurchaseCompleted)
        {
            var link = _primaryLinkGenerator.GenerateLinkFor(paymentInfo);
            // Falls back to the primary link when no stand-by generator is set or it returns null;
            // in that case the opener gets the primary link twice.
            var standByLink = _standByLinkGenerator?.GenerateLinkFor(paymentInfo) ?? link;
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);
            _inAppOpener.OpenInApp(link, standByLink, paymentInfo, out isPurchaseCompleted);
        }
    }
}
