/*
 * Immutable IOffer whose values are fixed at construction. Currency defaults to Usd and Coupon to
 * null; the price is stored as given, without rounding or checks.
 */
namespace Monetization.Payments
{
    public class Offer : IOffer
    {
        public double Price { get; }
        public Currency Currency { get; }
        public Products Product { get; }
        public string Coupon { get; }
        public OfferType Type { get; }

        public Offer(double price, Products product, OfferType type, Currency currency = Currency.Usd, string coupon = null)
        {
            Type = type;
            Price = price;
            Product = product;
            Currency = currency;
            Coupon = coupon;
        }
    }
}
