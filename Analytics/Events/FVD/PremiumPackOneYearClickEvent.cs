/*
 * Adds a payment-method string to the inherited origin, so a pattern match on
 * PremiumPackEventWithOrigin also matches this event.
 */
namespace Analytics.Events.FVD
{
    public class PremiumPackOneYearClickEvent : PremiumPackEventWithOrigin
    {
        public PremiumPackOneYearClickEvent(PremiumPackEventOrigin eventOrigin, string paymentMethod) : base(eventOrigin)
        {
            PaymentMethod = paymentMethod;
        }

        public string PaymentMethod { get; }
    }
}
