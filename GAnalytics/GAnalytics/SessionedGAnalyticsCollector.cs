/*
 * Wraps another collector to mark sessions. The first hit sent after creation, or after a wait,
 * carries a session start plus the app name and version as custom dimensions 1 and 2.
 * WaitWorkCompleted then sends a session end if a session was opened. CreateSync wraps a
 * GAnalyticsCollector directly, while Create wraps the queued GAnalyticsAsyncCollector. The
 * wrapper registers itself with GAnalyticsWaiter, so the process-wide wait closes any open
 * session.
 */
using System;
using System.Collections.Generic;
using GAnalytics.Common;
using GAnalytics.Extensions;
using GAnalytics.Parameters;
using GAnalytics.Parameters.Common;
using GAnalytics.Parameters.Custom;

namespace GAnalytics.GAnalytics
{
    public class SessionedGAnalyticsCollector : AnalyticsCollectorBase, IWaitableCollector
    {
        private readonly AnalyticsCollectorBase _gAnalyticsCollector;
        private readonly string _appName;
        private readonly string _appVersion;

        /// <summary>
        /// True from the first hit, the one carrying the session start, until the next
        /// WaitWorkCompleted sends the end.
        /// </summary>
        private bool _sessionStarted;

        /// <summary>
        /// Builds the wrapper with no queue between it and the posting collector.
        /// </summary>
        public static AnalyticsCollectorBase CreateSync(
            string trackingId,
            string clientId,
            string appName,
            string appVersion,
            Func<bool> statisticsAllowedFunc,
            IDictionary<ApplicationEvents, Func<IParameter>> mapping,
            IDictionary<ApplicationEvents, ParamsFunc> mappingWithParams)
        {
            return new SessionedGAnalyticsCollector(new GAnalyticsCollector(trackingId, clientId,
                statisticsAllowedFunc, mapping, mappingWithParams),
                                                    appName, appVersion, statisticsAllowedFunc, mapping,
                                                    mappingWithParams);
        }

        /// <summary>
        /// Builds the wrapper with hits passing through GAnalyticsAsyncCollector, so posting
        /// happens on that collector's work queue.
        /// </summary>
        public static AnalyticsCollectorBase Create(
            string trackingId,
            string clientId,
            string appName,
            string appVersion,
            Func<bool> statisticsAllowedFunc, 
            IDictionary<ApplicationEvents, Func<IParameter>> mapping,
            IDictionary<ApplicationEvents, ParamsFunc> mappingWithParams)
        {
            return new SessionedGAnalyticsCollector(GAnalyticsAsyncCollector.Create(trackingId, clientId,
                statisticsAllowedFunc, mapping, mappingWithParams),
                                                    appName, appVersion, statisticsAllowedFunc, mapping,
                                                    mappingWithParams);
        }

        private SessionedGAnalyticsCollector(
            AnalyticsCollectorBase collector,
            string appName,
            string appVersion,
            Func<bool> statisticsAllowedFunc,
            IDictionary<ApplicationEvents, Func<IParameter>> mapping,
            IDictionary<ApplicationEvents, ParamsFunc> mappingWithParams)
            : base(statisticsAllowedFunc, mapping, mappingWithParams)
        {
            GAnalyticsWaiter.Instance.AddCollector(this);
            _gAnalyticsCollector = collector;
            _appName = appName;
            _appVersion = appVersion;
        }

        protected override void SendInternal(IParameter parameter)
        {
            if (!_sessionStarted)
            {
                // Example: a first hit p goes out as ((p + start) + dimension 1 app name) +
                // dimension 2 version, since each Add nests the previous set inside a new pair.
                parameter = parameter.Add(SessionControl.Start).Add(new CustomDimension<string>(1, _appName)).Add(new CustomDimension<string>(2, _appVersion));
                _sessionStarted = true;
            }
            _gAnalyticsCollector.Send(parameter);
        }

        public void WaitWorkCompleted()
        {
            // With no hit since creation or since the last wait, no session was opened and no end
            // is sent.
            if (_sessionStarted)
            {
                // The end marker goes through the inner collector's public Send as a bare
                // parameter, without the app dimensions.
                _gAnalyticsCollector.Send(SessionControl.End);
                // The session is over, so a second wait sends no second end.
                _sessionStarted = false;
            }
        }
    }
}
