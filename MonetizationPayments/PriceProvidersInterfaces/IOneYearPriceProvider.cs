/*
 * Supplies the one-year price as a decimal and takes no arguments.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface IOneYearPriceProvider
    {
        decimal GetOneYearPrice();
    }
}
