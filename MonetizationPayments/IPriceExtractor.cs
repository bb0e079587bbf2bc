/*
 * Reads a price setting by key as an int, decimal or string, falling back to a default.
 */
namespace Monetization.Payments
{
    public interface IPriceExtractor
    {
        int GetValue(string priceKey, int defaultValue);
        decimal GetValue(string priceKey, decimal defaultValue);
        string GetValue(string priceKey, string defaultValue);
    }
}
