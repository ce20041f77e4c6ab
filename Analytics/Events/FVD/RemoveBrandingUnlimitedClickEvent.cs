/*
 * Immutable event holding one payment-method string, set once in the constructor.
 */
namespace Analytics.Events.FVD
{
    public class RemoveBrandingUnlimitedClickEvent : IEvent
    {
        public RemoveBrandingUnlimitedClickEvent(string paymentMethod)
        {
            PaymentMethod = paymentMethod;
        }

        public string PaymentMethod { get; }
    }
}
