/*
 * Keeps one GUID per product, created on first request and replaced on Refresh. A lock guards each
 * dictionary access so concurrent callers see a single id per product.
 */
using System;
using System.Collections.Generic;

namespace Monetization.Payments
{
    public class PaymentSessionIdProvider : IPaymentSessionIdProvider
    {
        private readonly IDictionary<Products, Guid> _sessionIds = new Dictionary<Products, Guid>();
        private readonly object _locker = new object();

        public Guid GetPaymentSessionId(Products product)
        {
            lock (_locker)
            {
                // The check and the add run under the same lock, so two threads asking at once
                // cannot create two ids for one product.
                if (!_sessionIds.ContainsKey(product))
                {
                    _sessionIds.Add(product, Guid.NewGuid());
                }

                return _sessionIds[product];
            }
        }

        /// <summary>
        /// Refresh always stores a new id, even for a product never requested, and the next
        /// GetPaymentSessionId returns it.
        /// </summary>
        public void Refresh(Products product)
        {
            lock (_locker)
            {
                if (!_sessionIds.ContainsKey(product))
                {
                    _sessionIds.Add(product, Guid.NewGuid());
                }
                else
                {
                    _sessionIds[product] = Guid.NewGuid();
                }
            }
        }
    }
}
