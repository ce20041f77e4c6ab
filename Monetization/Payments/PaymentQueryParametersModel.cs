/*
 * Mutable input to IUriProvider; Price is a string used verbatim in tags.
 */
namespace Monetization.Payments
{
    public class PaymentQueryParametersModel
    {
        public string ProductName { get; set; }

        public string Price { get; set; }

        public string Referrer { get; set; }
    }
}
