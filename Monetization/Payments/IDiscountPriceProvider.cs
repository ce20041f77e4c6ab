/*
 * Supplies a discounted price and the discount figure as a whole number.
 */
namespace Monetization.Payments
{
    public interface IDiscountPriceProvider
    {
        double GetDiscountPrice();

        int GetDiscount();
    }
}
