/*
 * Pairs a payment session id with the offer being paid for.
 */
using System;

namespace Monetization.Payments
{
    public interface IPaymentInfo
    {
        Guid PaymentSessionId { get; }

        IOffer Offer { get; }
    }
}
