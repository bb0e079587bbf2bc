/*
 * Payment link generation with a settable session Guid, and analytics sending keyed by a payment
 * Guid.
 */
using System;

namespace Common.Tools
{
    public interface IWebPayment
    {
        string GenerateLink();
        void SetPaymentSessionGuid(Guid guid);
        void SendAnalytics();
    }

    public interface IWebPaymentAnalyticsSender
    {
        void Send(Guid paymentGuid);
    }
}
