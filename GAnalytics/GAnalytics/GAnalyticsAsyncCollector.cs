/*
 * Makes sending asynchronous: SendInternal only enqueues a closure that calls the wrapped
 * GAnalyticsCollector, and a WorkingQueue runs it later. The instance registers with
 * GAnalyticsWaiter when built, so the global wait reaches this queue's WaitAndJoin. Create is the
 * only way to build one, since the constructor is private.
 */
using System;
using System.Collections.Generic;
using GAnalytics.Common;
using GAnalytics.Parameters;

namespace GAnalytics.GAnalytics
{
    public class GAnalyticsAsyncCollector : AnalyticsCollectorBase, IWaitableCollector
    {
        private readonly AnalyticsCollectorBase _collector;
        private readonly IWorkingQueue _queue;

        public static AnalyticsCollectorBase Create(
            string trackingId,
            string clientId,
            Func<bool> statisticsAllowedFunc,
            IDictionary<ApplicationEvents, Func<IParameter>> mapping,
            IDictionary<ApplicationEvents, ParamsFunc> mappingWithParams)
        {
            // The same statisticsAllowedFunc is given to both the inner collector and this
            // wrapper.
            return new GAnalyticsAsyncCollector(new GAnalyticsCollector(trackingId, clientId, statisticsAllowedFunc, mapping, mappingWithParams), new WorkingQueue(), statisticsAllowedFunc);
        }

        private GAnalyticsAsyncCollector(AnalyticsCollectorBase collector, IWorkingQueue queue, Func<bool> statisticsAllowedFunc)
            : base(statisticsAllowedFunc)
        {
            GAnalyticsWaiter.Instance.AddCollector(this);
            _collector = collector;
            _queue = queue;
        }

        protected override void SendInternal(IParameter parameter)
        {
            // The closure captures the parameter object itself, so any later change to it shows up
            // in the queued send.
            _queue.Enqueue(() => _collector.Send(parameter));
        }

        public void WaitWorkCompleted()
        {
            _queue.WaitAndJoin();
        }
    }
}
