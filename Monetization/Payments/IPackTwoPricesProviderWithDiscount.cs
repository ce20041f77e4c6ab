namespace Monetization.Payments
{
    /// <summary>
    /// The two pack prices together with the discount.
    /// </summary>
    public interface IPackTwoPricesProviderWithDiscount : IPackTwoPricesProvider, IDiscountPriceProvider
    {
    }
}
