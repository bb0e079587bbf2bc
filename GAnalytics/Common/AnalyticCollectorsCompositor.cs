/*
 * Fans each event out to a list of collectors, so a caller holding one IAnalyticsCollector reaches
 * all of them. Both Send overloads call the matching overload on each list entry, in list order.
 */
using System.Collections.Generic;

namespace GAnalytics.Common
{
    public class AnalyticCollectorsCompositor : IAnalyticsCollector
    {
        /// <summary>
        /// Kept by reference, so entries the caller later adds to or removes from this list take
        /// part in later sends.
        /// </summary>
        private readonly List<AnalyticsCollectorBase> _analyticsCollectorsCollection;

        public AnalyticCollectorsCompositor(List<AnalyticsCollectorBase> analyticsCollectorsCollection)
        {
            _analyticsCollectorsCollection = analyticsCollectorsCollection;
        }


        public void Send(ApplicationEvents ev)
        {
            // An exception thrown by one collector ends the loop, so the collectors after it get
            // no call.
            _analyticsCollectorsCollection.ForEach(s => s.Send(ev));
        }

        public void Send(ApplicationEvents ev, params object[] parameters)
        {
            _analyticsCollectorsCollection.ForEach(s => s.Send(ev, parameters));
        }
    }
}
