/*
 * Starts a FastSpring checkout in the user's browser. Pay builds the payment link and, when a
 * sender is set, reports the session id through the web payment analytics sender. It then hands
 * the executor an action that opens the URL and raises a browser-checkout analytics event. The
 * link is built and the session reported before the executor runs, so a link-generation failure
 * stops before either side effect.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Tools;
using Common.Tools.Web;

namespace Monetization.Payments
{
    public class FastSpringSystem : IPaymentSystem
    {
        private readonly IExecutor _executor;
        private readonly IUrlOpener _urlOpener;
        private readonly ILinkGenerator _linkGenerator;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        /// <summary>
        /// Optional; when null the checkout still opens but no OpenCheckoutInBrowserEvent is
        /// raised.
        /// </summary>
        private readonly IAnalytics _analytics;

        public FastSpringSystem(
            IExecutor executor,
            IUrlOpener urlOpener,
            ILinkGenerator linkGenerator,
            IWebPaymentAnalyticsSender paymentAnalyticsSender,
            IAnalytics analytics = null)
        {
            _executor = executor;
            _urlOpener = urlOpener;
            _linkGenerator = linkGenerator;
            _paymentAnalyticsSender = paymentAnalyticsSender;
            _analytics = analytics;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            string paymentLink = _linkGenerator.GenerateLinkFor(paymentInfo);

            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            _executor.Execute(() =>
            {
                // new Uri throws UriFormatException inside the executed action if the generated
                // link is relative or malformed.
                _urlOpener.OpenUrl(new Uri(paymentLink));

                // The source argument is null when the payment info was built without a purchase
                // form source.
                _analytics?.HandleEvent(new OpenCheckoutInBrowserEvent(
                    paymentInfo.Offer.Product.ToUserBehaviorAnalyticsString(paymentInfo.Offer.Pack),
                    paymentInfo.Offer.Type.ToUserBehaviorAnalyticsString(),
                    "FS",
                    paymentInfo.Source?.ToAnalyticsString(),
                    paymentInfo.Tunnel.ToAnalyticString()));
            });
        }
    }
}
