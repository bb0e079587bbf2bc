/*
 * Maps a Currency to its display sign and its three-letter code. Euro gets the euro forms, and
 * every other value falls back to the dollar forms.
 */
namespace Monetization.Payments
{
    public static class CurrencyExtensions
    {
        public static string ToCurrencySign(this Currency currency)
        {
            if (currency == Currency.Euro)
                return "€";
            return "$";
        }

        public static string ToCurrencyCode(this Currency currency)
        {
            if (currency == Currency.Euro)
                return "EUR";
            return "USD";
        }
    }
}
