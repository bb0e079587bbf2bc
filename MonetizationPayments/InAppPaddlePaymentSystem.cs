/*
 * Starts an in-app checkout with a single link. It builds the link for the payment, reports the
 * payment session to analytics if a sender was given, and passes the link to the opener with the
 * "PD" argument.
 */
using Common.Tools;

namespace Monetization.Payments
{
    public class InAppPaddlePaymentSystem : IPaymentSystem
    {
        private readonly ILinkGenerator _paymentLinkGenerator;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        private readonly IInAppOpener _inAppOpener;

        public InAppPaddlePaymentSystem(ILinkGenerator paymentLinkGenerator, IWebPaymentAnalyticsSender paymentAnalyticsSender, IInAppOpener inAppOpener)
        {
            _paymentLinkGenerator = paymentLinkGenerator;
            _paymentAnalyticsSender = paymentAnalyticsSender;
            _inAppOpener = inAppOpener;
        }
        
        public void Pay(IPaymentInfo paymentInfo)
        {
            var link = _paymentLinkGenerator.GenerateLinkFor(paymentInfo);
            // A null sender skips reporting without failing.
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);
            _inAppOpener.OpenInApp(link, paymentInfo, "PD");
        }
    }
}
