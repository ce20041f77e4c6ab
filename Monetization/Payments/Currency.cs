/*
 * Currencies an offer can be priced in; Usd is the default in Offer.
 */
namespace Monetization.Payments
{
    public enum Currency
    {
        Usd,
        Euro
    }
}
