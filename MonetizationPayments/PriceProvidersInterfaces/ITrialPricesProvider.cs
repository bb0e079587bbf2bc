/*
 * Supplies a trial's initial price, price, integer length, string unit and crossed-out price. The
 * last of these matches the member of ICrossedOutTrialPricesProvider.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ITrialPricesProvider
    {
        decimal GetInitialTrialPeriodPrice();

        decimal GetTrialPeriodPrice();

        int GetTrialPeriodLength();

        string GetTrialPeriodUnit();

        decimal GetCrossedOutTrialPeriodPrice();
    }
}
