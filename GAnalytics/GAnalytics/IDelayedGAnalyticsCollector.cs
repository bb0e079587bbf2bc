/*
 * Contracts for delayed collectors: records or parameters are collected with Add and go out
 * together on SendAll.
 */
using GAnalytics.Common;
using GAnalytics.Parameters;

namespace GAnalytics.GAnalytics
{
    public interface IDelayedGAnalyticsCollectorWithMapping
    {
        void Add(IDelayedApplicationEventRecord record);
        void SendAll();
    }

    public interface IDelayedGAnalyticsCollector<in T> 
        where T : IOnceSendParameter<T>
    {
        void Add(IOnceSendParameter<T> parameter);
        void SendAll();
    }
}
