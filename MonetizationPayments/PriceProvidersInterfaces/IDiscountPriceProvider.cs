/*
 * Supplies a discounted decimal price together with the discount itself as an int.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface IDiscountPriceProvider
    {
        decimal GetDiscountPrice();

        int GetDiscount();
    }
}
