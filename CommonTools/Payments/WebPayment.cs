using System;

namespace Common.Tools
{
    // The base of the web payments: a checkout link for one payment session, and that session reported to the sender.
    public abstract class WebPayment : IWebPayment
    {
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;

        protected WebPayment(IWebPaymentAnalyticsSender webPaymentAnalyticsSender)
        {
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
        }

        public Guid AnalyticSessionGuid { get; protected set; }

        public abstract string GenerateLink();

        public void SetPaymentSessionGuid(Guid guid)
        {
            AnalyticSessionGuid = guid;
        }

        public void SendAnalytics()
        {
            _webPaymentAnalyticsSender?.Send(AnalyticSessionGuid);
        }
    }
}
