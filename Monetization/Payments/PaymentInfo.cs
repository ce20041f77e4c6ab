/*
 * Immutable IPaymentInfo holding a session id and offer as passed; neither is checked for null or
 * an empty Guid.
 */
using System;

namespace Monetization.Payments
{
    public class PaymentInfo : IPaymentInfo
    {
        public PaymentInfo(Guid paymentSessionId, IOffer offer)
        {
            PaymentSessionId = paymentSessionId;
            Offer = offer;
        }

        public Guid PaymentSessionId { get; }
        public IOffer Offer { get; }
    }
}
