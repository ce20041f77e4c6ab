/*
 * Immutable event carrying a payment-method string that is fixed at construction.
 */
namespace Analytics.Events.FVD
{
    public class RemoveBrandingOneYearClickEvent: IEvent
    {
        public RemoveBrandingOneYearClickEvent(string paymentMethod)
        {
            PaymentMethod = paymentMethod;
        }

        public string PaymentMethod { get; }
    }
}
