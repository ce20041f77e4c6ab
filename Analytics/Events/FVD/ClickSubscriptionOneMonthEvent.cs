/*
 * Immutable event carrying a payment-system string that cannot change after it is constructed.
 */
namespace Analytics.Events.FVD
{
    public class ClickSubscriptionOneMonthEvent : IEvent
    {
        public ClickSubscriptionOneMonthEvent(string paymentSystem)
        {
            PaymentSystem = paymentSystem;
        }

        public string PaymentSystem { get; }
    }
}
