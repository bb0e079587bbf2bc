/*
 * Combines the unlimited, one-year and discount price provider interfaces.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface IPackTwoPricesProviderWithDiscount : IUnlimitedPriceProvider, IOneYearPriceProvider, IDiscountPriceProvider
    {
    }
}
