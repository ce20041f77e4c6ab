/*
 * The two offer terms: one year and unlimited.
 */
namespace Monetization.Payments
{
    public enum OfferType
    {
        OneYear,
        Unlimited
    }
}
