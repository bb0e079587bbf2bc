/*
 * Gives a payment session id per product and can refresh it.
 */
using System;

namespace Monetization.Payments
{
    public interface IPaymentSessionIdProvider
    {
        Guid GetPaymentSessionId(Products product);

        void Refresh(Products product);
    }
}
