/*
 * Sellable products; Unknown is the first member and so the default value of a Products variable.
 */
namespace Monetization.Payments
{
    public enum Products
    {
        Unknown,
        InfinitePackUnlimited,
        InfinitePackOneYear,
        MegaPackUnlimited,
        MegaPackOneYear,
        WebPackUnlimited,
        WebPackOneYear,
        WebPackSale,
        GoldPackUnlimited,
        GoldPackOneYear,
        GoldPackSale
    }
}
