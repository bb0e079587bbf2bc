/*
 * Contract for sending an application event, with or without extra parameters.
 */
namespace GAnalytics.Common
{
    public interface IAnalyticsCollector
    {
        void Send(ApplicationEvents ev);

        void Send(ApplicationEvents ev, params object[] parameters);
    }
}
