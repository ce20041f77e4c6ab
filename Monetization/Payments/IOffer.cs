/*
 * Describes what is being sold: price, currency, product, optional coupon and offer type.
 */
namespace Monetization.Payments
{
    public interface IOffer
    {
        double Price { get; }

        Currency Currency { get; }

        Products Product { get; }

        string Coupon { get; }

        OfferType Type { get; }
    }
}
