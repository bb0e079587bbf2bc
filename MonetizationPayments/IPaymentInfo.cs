/*
 * Bundles one payment's session id, offer, optional purchase-form source and tunnel.
 */
using System;

namespace Monetization.Payments
{
    public interface IPaymentInfo
    {
        Guid PaymentSessionId { get; }

        IOffer Offer { get; }

        MegaPackPurchaseFormSource? Source { get; }

        OfferwallTunnel Tunnel { get; }
    }
}
