/*
 * Defines how a Uri is built from a PaymentQueryParametersModel.
 */
using System;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    public interface IUriProvider
    {
        Uri ProvideUri(PaymentQueryParametersModel queryParameters);
    }
}
