/*
 * Maps a Currency to its display sign and code; only Euro is tested, so any other value, including
 * an undefined cast value, yields the dollar forms.
 */
namespace Monetization.Payments
{
    public static class CurrencyExtensions
    {
        public static string ToCurrencySign(this Currency currency)
        {
            if (currency == Currency.Euro)
            {
                return "€";
            }

            return "$";
        }

        public static string ToCurrencyCode(this Currency currency)
        {
            if (currency == Currency.Euro)
            {
                return "EUR";
            }

            return "USD";
        }
    }
}
