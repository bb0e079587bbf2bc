/*
 * Carries the offer, optional purchase-form source and tunnel for one payment. Its session id is
 * either fixed at construction or fetched from a session-id provider each time it is read.
 */
using Common.Annotations;
using System;

namespace Monetization.Payments
{
    public class PaymentInfo : IPaymentInfo
    {
        private readonly IPaymentSessionIdProvider _paymentSessionIdProvider;
        /// <summary>
        /// Null when a provider constructor is used; PaymentSessionId then asks the provider on
        /// every read.
        /// </summary>
        private readonly Guid? _paymentSessionId;

        public PaymentInfo(Guid paymentSessionId, IOffer offer, MegaPackPurchaseFormSource purchaseFormSource)
            : this(paymentSessionId, offer)
        {
            Source = purchaseFormSource;
        }

        public PaymentInfo(Guid paymentSessionId, IOffer offer)
        {
            _paymentSessionId = paymentSessionId;
            Offer = offer;
        }

        public PaymentInfo([NotNull] IPaymentSessionIdProvider paymentSessionIdProvider, IOffer offer, MegaPackPurchaseFormSource purchaseFormSource)
            : this(paymentSessionIdProvider, offer)
        {
            Source = purchaseFormSource;
        }

        public PaymentInfo([NotNull] IPaymentSessionIdProvider paymentSessionIdProvider, IOffer offer)
        {
            // A null provider is rejected here, because with no fixed id PaymentSessionId would
            // have nothing to fall back to.
            _paymentSessionIdProvider = paymentSessionIdProvider ?? throw new ArgumentNullException(nameof(paymentSessionIdProvider));
            Offer = offer;
        }

        /// <summary>
        /// A fixed id wins; otherwise the provider is queried for the offer's product, so a Refresh
        /// between reads changes the id returned.
        /// </summary>
        public Guid PaymentSessionId => _paymentSessionId ?? _paymentSessionIdProvider.GetPaymentSessionId(Offer.Product);
        public IOffer Offer { get; }
        public MegaPackPurchaseFormSource? Source { get; }
        public OfferwallTunnel Tunnel { get; set; }
    }
}
