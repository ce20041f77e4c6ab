/*
 * Contract for turning payment query parameters into a checkout URI.
 */
namespace Monetization.Payments.DefaultPaymentUriProviders
{
    using System;

    public interface IUriProvider
    {
        Uri ProvideUri(PaymentQueryParametersModel queryParameters);
    }
}
