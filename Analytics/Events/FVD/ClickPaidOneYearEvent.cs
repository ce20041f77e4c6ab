/*
 * Immutable event carrying a payment-system string that is fixed at construction.
 */
namespace Analytics.Events.FVD
{
    public class ClickPaidOneYearEvent : IEvent
    {
        public ClickPaidOneYearEvent(string paymentSystem)
        {
            PaymentSystem = paymentSystem;
        }

        public string PaymentSystem { get; }
    }
}
