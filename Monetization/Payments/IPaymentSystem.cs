/*
 * Entry point that carries out a payment for the given info.
 */
namespace Monetization.Payments
{
    public interface IPaymentSystem
    {
        void Pay(IPaymentInfo paymentInfo);
    }
}
