/*
 * Starts a PayPal checkout the same way as PaddlePaymentSystem: build the link, report the session
 * id if a sender is set, then open the link via the executor.
 */
using System;
using Common.Tools;
using Common.Tools.Web;

namespace Monetization.Payments
{
    public class PayPalSystem : IPaymentSystem
    {
        private readonly IExecutor _executor;
        private readonly IUrlOpener _urlOpener;
        private readonly ILinkGenerator _linkGenerator;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        public PayPalSystem(IExecutor executor,
            IUrlOpener urlOpener,
            ILinkGenerator linkGenerator,
            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _executor = executor;
            _urlOpener = urlOpener;
            _linkGenerator = linkGenerator;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            string paymentLink = _linkGenerator.GenerateLinkFor(paymentInfo);

            // With no sender, payment proceeds without reporting the session.
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            // new Uri throws UriFormatException inside the executed action if the generated link
            // is relative or malformed.
            _executor.Execute(() => _urlOpener.OpenUrl(new Uri(paymentLink)));
        }
    }
}
