/*
 * Supplies the offer currency; the storefront link provider queries it for each link.
 */
namespace Monetization.Payments
{
    public interface IOfferCurrencyProvider
    {
        Currency GetCurrency();
    }
}
