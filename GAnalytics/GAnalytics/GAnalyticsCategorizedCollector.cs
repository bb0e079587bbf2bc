/*
 * Sends event hits under one fixed category: each call builds an EventHit from the stored category
 * and the given name, plus a label in the second method, and passes it straight to the wrapped
 * collector's Send.
 */
using GAnalytics.Parameters.Events;

namespace GAnalytics.GAnalytics
{
    public class GAnalyticsCategorizedCollector : IGAnalyticsCategorizedCollector
    {
        private readonly AnalyticsCollectorBase _analyticsCollector;
        private readonly string _eventsCategory;

        public GAnalyticsCategorizedCollector(AnalyticsCollectorBase analyticsCollector, string eventsCategory)
        {
            _analyticsCollector = analyticsCollector;
            _eventsCategory = eventsCategory;
        }

        /// <summary>
        /// Nothing is queued here; whether the hit goes out at once depends on the wrapped
        /// collector, for example the async one.
        /// </summary>
        public void SendEventHit(string eventName)
        {
            EventHit eventHit = new EventHit(_eventsCategory, eventName);
            _analyticsCollector.Send(eventHit);
        }

        public void SendEventHitWithLabel(string eventName, string label)
        {
            EventHit eventHit = new EventHit(_eventsCategory, eventName, label);
            _analyticsCollector.Send(eventHit);
        }
    }
}
