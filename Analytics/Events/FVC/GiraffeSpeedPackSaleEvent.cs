/*
 * Immutable event carrying the payment-system code string given at construction.
 */
namespace Analytics.Events.FVC
{
    public class GiraffeSpeedPackSaleEvent : IEvent
    {
        public string CodePaymentSystem { get; }

        public GiraffeSpeedPackSaleEvent(string codePaymentSystem)
        {
            CodePaymentSystem = codePaymentSystem;
        }
    }
}
