/*
 * Base of the analytics collectors. Events become parameters through two lookup tables, one for
 * events without arguments and one for events with them. Each parameter then goes through
 * Send(IParameter), which checks consent on every call, logs the parameter if a logger was given
 * and hands it to SendInternal.
 */
using System;
using System.Collections.Generic;
using GAnalytics.Common;
using GAnalytics.Logging;
using GAnalytics.Parameters;

namespace GAnalytics
{
    /// <summary>
    /// Builds a parameter from the arguments sent along with an event.
    /// </summary>
    public delegate IParameter ParamsFunc(params object[] parameters);

    public abstract class AnalyticsCollectorBase : IAnalyticsCollector
    {
        private readonly Func<bool> _statisticsAllowedFunc;
        private readonly IDictionary<ApplicationEvents, Func<IParameter>> _mapping;
        private readonly IDictionary<ApplicationEvents, ParamsFunc> _mappingWithParams;
        private readonly IAnalyticsEventLogger _logger;

        /// <summary>
        /// With empty tables, only Send(IParameter) sends anything.
        /// </summary>
        protected AnalyticsCollectorBase(Func<bool> statisticsAllowedFunc)
            : this(statisticsAllowedFunc, null, null)
        {
        }

        protected AnalyticsCollectorBase(Func<bool> statisticsAllowedFunc,
            IDictionary<ApplicationEvents, Func<IParameter>> mapping,
            IDictionary<ApplicationEvents, ParamsFunc> mappingWithParams,
            IAnalyticsEventLogger logger = null)
        {
            _statisticsAllowedFunc = statisticsAllowedFunc;
            // Null tables become empty ones, so the lookups need no null checks.
            _mapping = mapping ?? new Dictionary<ApplicationEvents, Func<IParameter>>();
            _mappingWithParams = mappingWithParams ?? new Dictionary<ApplicationEvents, ParamsFunc>();
            _logger = logger;
        }

        public void Send(IParameter parameter)
        {
            if (!_statisticsAllowedFunc())
                return;

            _logger?.Log(this, parameter);
            SendInternal(parameter);
        }

        // An event this collector has no mapping for is not its to send.
        public void Send(ApplicationEvents ev)
        {
            if (_mapping.TryGetValue(ev, out var parameter))
                Send(parameter());
        }

        /// <summary>
        /// Consults only the table for events with arguments, so an event mapped only in the other
        /// table is dropped here.
        /// </summary>
        public void Send(ApplicationEvents ev, params object[] parameters)
        {
            if (_mappingWithParams.TryGetValue(ev, out var parameter))
                Send(parameter(parameters));
        }

        protected abstract void SendInternal(IParameter parameter);
    }
}
