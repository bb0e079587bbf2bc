/*
 * Supplies one price both with and without its discount, as decimals.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ISingleDiscountPriceProvider
    {
        decimal GetPriceWithDiscount();

        decimal GetPriceWithoutDiscount();
    }
}
