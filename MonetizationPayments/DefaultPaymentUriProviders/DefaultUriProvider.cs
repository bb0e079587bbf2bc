/*
 * Returns the one link given at construction on every call and ignores the query parameters it
 * receives.
 */
using System;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    public class DefaultUriProvider : IUriProvider
    {
        private readonly Uri _defaultLink;

        public DefaultUriProvider(Uri defaultLink)
        {
            _defaultLink = defaultLink;
        }

        public Uri ProvideUri(PaymentQueryParametersModel queryParameters)
        {
            return _defaultLink;
        }
    }
}
