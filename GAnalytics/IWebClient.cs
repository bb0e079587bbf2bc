/*
 * Posts a byte payload; GAnalyticsCollector uses it for UTF-8 hit bodies.
 */
namespace GAnalytics
{
    public interface IWebClient
    {
        void Post(byte[] data);
    }
}
