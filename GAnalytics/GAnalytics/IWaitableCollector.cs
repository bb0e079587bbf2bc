/*
 * Lets GAnalyticsWaiter block until a collector has finished or flushed its pending work.
 */
namespace GAnalytics.GAnalytics
{
    public interface IWaitableCollector
    {
        void WaitWorkCompleted();
    }
}
