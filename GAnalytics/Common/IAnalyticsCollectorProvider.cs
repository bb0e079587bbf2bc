/*
 * Supplies an AnalyticsCollectorBase to callers that need one.
 */
namespace GAnalytics.Common
{
    public interface IAnalyticsCollectorProvider
    {
        AnalyticsCollectorBase GetInstance();
    }
}
