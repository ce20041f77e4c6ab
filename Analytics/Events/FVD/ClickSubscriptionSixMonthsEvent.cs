/*
 * Immutable event holding a payment-system string supplied once, through the constructor.
 */
namespace Analytics.Events.FVD
{
    public class ClickSubscriptionSixMonthsEvent : IEvent
    {
        public ClickSubscriptionSixMonthsEvent(string paymentSystem)
        {
            PaymentSystem = paymentSystem;
        }

        public string PaymentSystem { get; }
    }
}
