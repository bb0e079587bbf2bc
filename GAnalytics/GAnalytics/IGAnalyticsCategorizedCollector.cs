/*
 * Sends event hits by name, optionally with a label, under a category fixed by the implementation.
 */
namespace GAnalytics.GAnalytics
{
    public interface IGAnalyticsCategorizedCollector
    {
        void SendEventHit(string eventName);
        void SendEventHitWithLabel(string eventName, string label);
    }
}
