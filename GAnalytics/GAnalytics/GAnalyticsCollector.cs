/*
 * Posts hits over HTTP. SendInternal joins the tracking and client ID parameters with the given
 * parameter, escapes the set into a request string, encodes it as UTF-8 and posts the bytes. The
 * base class receives the allow check, both event mappings and a logger named GAEvent that writes
 * through the shared LogWriterFactory writer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GAnalytics.Common;
using GAnalytics.Extensions;
using GAnalytics.Logging;
using GAnalytics.Parameters;

namespace GAnalytics.GAnalytics
{
    public class GAnalyticsCollector : AnalyticsCollectorBase
    {
        // Where hits are posted; a test or a stand-in server may point it elsewhere.
        public static Uri CollectUri { get; set; } = new Uri("https://www.google-analytics.com/collect");

        private readonly IWebClient _sender;
        private readonly RequiredParameters _requiredParams;

        public GAnalyticsCollector(
            string trackingId,
            string clientId,
            Func<bool> statisticsAllowedFunc,
            IDictionary<ApplicationEvents, Func<IParameter>> mapping,
            IDictionary<ApplicationEvents, ParamsFunc> mappingWithParams)
            : base(statisticsAllowedFunc, mapping, mappingWithParams,
                new AnalyticsEventLogger("GAEvent", LogWriterFactory.GetInstance()))
        {
            _requiredParams = new RequiredParameters(trackingId, clientId);
            // CollectUri is read once here, so setting it affects only collectors built
            // afterwards.
            _sender = new PostRequest(CollectUri);
        }

        protected override void SendInternal(IParameter parameters)
        {
            string requestString = _requiredParams.Add(parameters).GetEscapedString();

            byte[] encoded = Encoding.UTF8.GetBytes(requestString);

            _sender.Post(encoded);
        }
    }
}
