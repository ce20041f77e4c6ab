/*
 * Turns payment info into the link string that payment systems open.
 */
namespace Monetization.Payments
{
    public interface ILinkGenerator
    {
        string GenerateLinkFor(IPaymentInfo paymentInfo);
    }
}
