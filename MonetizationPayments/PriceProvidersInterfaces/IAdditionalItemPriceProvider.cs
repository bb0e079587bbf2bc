/*
 * Supplies one decimal price for an additional item and takes no arguments.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface IAdditionalItemPriceProvider
    {
        decimal GetAdditionalItemPrice();
    }
}
