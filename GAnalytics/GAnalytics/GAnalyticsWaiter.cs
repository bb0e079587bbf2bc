/*
 * Process-wide registry of waitable collectors; WaitWorkCompleted calls the wait of each
 * registered collector in registration order.
 */
using System.Collections.Generic;

namespace GAnalytics.GAnalytics
{
    public class GAnalyticsWaiter
    {
        public static GAnalyticsWaiter Instance { get; } = new GAnalyticsWaiter();

        public void AddCollector(IWaitableCollector collector)
        {
            // Entries are never removed and duplicates are kept, so a collector registered twice
            // is waited on twice.
            _collectors.Add(collector);
        }

        public void WaitWorkCompleted()
        {
            foreach (var collector in _collectors)
                collector.WaitWorkCompleted();
        }
        
        private readonly List<IWaitableCollector> _collectors = new List<IWaitableCollector>();
    }
}
