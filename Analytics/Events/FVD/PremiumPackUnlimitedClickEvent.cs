/*
 * Adds a payment-method string to the inherited origin, so matching on PremiumPackEventWithOrigin
 * also catches this event.
 */
namespace Analytics.Events.FVD
{
    public class PremiumPackUnlimitedClickEvent : PremiumPackEventWithOrigin
    {
        public PremiumPackUnlimitedClickEvent(PremiumPackEventOrigin eventOrigin, string paymentMethod) : base(eventOrigin)
        {
            PaymentMethod = paymentMethod;
        }

        public string PaymentMethod { get; } 
    }
}
