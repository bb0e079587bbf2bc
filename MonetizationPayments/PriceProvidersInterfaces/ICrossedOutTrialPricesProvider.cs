/*
 * Supplies the crossed-out trial price as a decimal. ITrialPricesProvider declares the same
 * method, so one implementation can serve both interfaces.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ICrossedOutTrialPricesProvider
    {
        decimal GetCrossedOutTrialPeriodPrice();
    }
}
