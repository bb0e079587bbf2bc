/*
 * Provider contracts for delayed collectors: one yields a collector that maps event records to
 * hits, the other one that holds once-send parameters of type T.
 */
using GAnalytics.GAnalytics;
using GAnalytics.Parameters;

namespace GAnalytics.Common
{
    public interface IDelayedAnalyticsCollectorProvider
    {
        IDelayedGAnalyticsCollectorWithMapping GetInstance();
    }

    public interface IDelayedAnalyticsCollectorProvider<in T> 
        where T : IOnceSendParameter<T>
    {
        IDelayedGAnalyticsCollector<T> GetInstance();
    }
}
