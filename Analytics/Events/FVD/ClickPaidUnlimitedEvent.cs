/*
 * Immutable event holding one payment-system string, set once in the constructor.
 */
namespace Analytics.Events.FVD
{
    public class ClickPaidUnlimitedEvent : IEvent
    {
        public ClickPaidUnlimitedEvent(string paymentSystem)
        {
            PaymentSystem = paymentSystem;
        }

        public string PaymentSystem { get; }
    }
}
