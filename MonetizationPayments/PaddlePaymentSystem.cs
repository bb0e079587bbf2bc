/*
 * Starts a Paddle checkout by generating a payment link, reporting the session id when an
 * analytics sender is set, and opening the link through the executor. Unlike FastSpringSystem, it
 * raises no checkout analytics event.
 */
using Common.Tools;
using Common.Tools.Web;
using System;

namespace Monetization.Payments
{
    public class PaddlePaymentSystem : IPaymentSystem
    {
        private readonly IExecutor _executor;
        private readonly IUrlOpener _urlOpener;
        private readonly ILinkGenerator _linkGenerator;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        public PaddlePaymentSystem(
            ILinkGenerator linkGenerator,
            IExecutor executor,
            IUrlOpener urlOpener,
            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _linkGenerator = linkGenerator;
            _executor = executor;
            _urlOpener = urlOpener;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            string paymentLink = _linkGenerator.GenerateLinkFor(paymentInfo);

            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            // Only opening the URL is deferred to the executor; link generation and session
            // reporting have already run inside Pay.
            _executor.Execute(() => _urlOpener.OpenUrl(new Uri(paymentLink)));
        }
    }
}
