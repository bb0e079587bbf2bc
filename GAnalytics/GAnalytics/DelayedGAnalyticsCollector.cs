/*
 * Holds once-send parameters in a list until SendAll, then passes each one's value to the wrapped
 * collector and empties the list. The two concrete subclasses register with the shared
 * GAnalyticsWaiter, so a process-wide wait flushes whatever is still held. The base constructor is
 * protected and registers nothing, so only the subclasses can be built.
 */
using System.Collections.Generic;
using GAnalytics.Parameters;

namespace GAnalytics.GAnalytics
{
    public class DelayedGAnalyticsCollector<T> : IWaitableCollector, IDelayedGAnalyticsCollector<T> 
        where T : IOnceSendParameter<T>
    {
        private readonly AnalyticsCollectorBase _collector;
        private readonly IList<IOnceSendParameter<T>> _parameters = new List<IOnceSendParameter<T>>();

        protected DelayedGAnalyticsCollector(AnalyticsCollectorBase collector)
        {
            _collector = collector;
        }

        public void Add(IOnceSendParameter<T> parameter)
        {
            _parameters.Add(parameter);
        }

        public void SendAll()
        {
            foreach (var parameter in _parameters)
            {
                // Value is a Maybe; Do hands the contained parameter, if there is one, to the
                // wrapped collector's Send.
                parameter.Value.Do(param => _collector.Send(param));
            }

            // Clearing after the loop means a second SendAll sends nothing until Add is called
            // again.
            _parameters.Clear();
        }

        public void WaitWorkCompleted()
        {
            SendAll();
        }
    }

    public class DelayedGAnalyticsCollector : DelayedGAnalyticsCollector<OnceSendParameter>
    {
        public DelayedGAnalyticsCollector(AnalyticsCollectorBase collector) : base(collector)
        {
            GAnalyticsWaiter.Instance.AddCollector(this);
        }
    }

    public class GenericDelayedGAnalyticsCollector<T> : DelayedGAnalyticsCollector<T>
        where T : IOnceSendParameter<T>
    {
        public GenericDelayedGAnalyticsCollector(AnalyticsCollectorBase collector) : base(collector)
        {
            GAnalyticsWaiter.Instance.AddCollector(this);
        }
    }
}
