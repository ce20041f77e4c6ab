/*
 * Supplies the currency used when building checkout URIs.
 */
namespace Monetization.Payments
{
    public interface IOfferCurrencyProvider
    {
        Currency GetCurrency();
    }
}
