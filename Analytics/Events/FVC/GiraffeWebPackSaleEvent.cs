/*
 * Immutable event holding a payment-system code string that cannot change after construction.
 */
namespace Analytics.Events.FVC
{
    public class GiraffeWebPackSaleEvent : IEvent
    {
        public string CodePaymentSystem { get; }

        public GiraffeWebPackSaleEvent(string codePaymentSystem)
        {
            CodePaymentSystem = codePaymentSystem;
        }
    }
}
