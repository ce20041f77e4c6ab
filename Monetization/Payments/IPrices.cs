/*
 * Four small price-source contracts: a price with and without discount, a single pack price,
 * unlimited and one-year pack prices, and short and long period subscription prices.
 */
namespace Monetization.Payments
{
    public interface ISingleDiscountPriceProvider
    {
        double GetPriceWithDiscount();

        double GetPriceWithoutDiscount();
    }

    public interface ISinglePriceProvider
    {
        double GetPackPrice();
    }

    public interface IPackTwoPricesProvider
    {
        double GetUnlimitedPrice();

        double GetOneYearPrice();
    }

    public interface ISubscriptionTwoPricesProvider
    {
        double GetShortPeriodPrice();

        double GetLongPeriodPrice();
    }
}
