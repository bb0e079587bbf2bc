/*
 * Queues event records and, on SendAll, turns each record still flagged NeedToSend into a hit by
 * calling that event's mapping function, sends it through the wrapped collector, then empties the
 * queue. Its constructor does not register with GAnalyticsWaiter, so WaitWorkCompleted runs only
 * if the caller registers the instance or calls it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GAnalytics.Common;
using GAnalytics.Parameters;

namespace GAnalytics.GAnalytics
{
    public class DelayedGAnalyticsCollectorWithMapping : IDelayedGAnalyticsCollectorWithMapping, IWaitableCollector
    {
        private readonly AnalyticsCollectorBase _collector;
        private readonly IDictionary<ApplicationEvents, Func<IParameter>> _mapping;
        private readonly IList<IDelayedApplicationEventRecord> _events = new List<IDelayedApplicationEventRecord>();

        public DelayedGAnalyticsCollectorWithMapping(AnalyticsCollectorBase collector, IDictionary<ApplicationEvents, Func<IParameter>> mapping)
        {
            _collector = collector;
            _mapping = mapping;
        }

        public void Add(IDelayedApplicationEventRecord eventRecord)
        {
            // Rejecting unmapped events here lets SendAll index the mapping without a missing-key
            // failure, as long as the dictionary is not changed after Add.
            if (!_mapping.ContainsKey(eventRecord.Event))
                throw new NotSupportedException();

            _events.Add(eventRecord);
        }

        public void SendAll()
        {
            // NeedToSend is read at send time, so a record whose flag was cleared after Add is
            // skipped, yet still removed by the Clear below.
            foreach (var evRecord in _events.Where(ev => ev.NeedToSend))
            {
                _collector.Send(_mapping[evRecord.Event]());
            }

            _events.Clear();
        }

        public void WaitWorkCompleted()
        {
            SendAll();
        }
    }
}
