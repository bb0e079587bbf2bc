/*
 * Picks the release base address in the production environment and the test one otherwise, then
 * appends the config endpoint path. The base addresses are settable statics, so a change affects
 * every instance.
 */
using System;
using Common.Tools;

namespace DataCollection.Services
{
    public class BigDataConfigUriProvider : IConfigUriProvider
    {
        public static string ReleaseBaseUri { get; set; } = "https://telemetry.vendor.example";
        public static string TestBaseUri { get; set; } = "http://telemetry-test.vendor.example";

        private readonly IEnvironmentProvider _environmentProvider;

        public BigDataConfigUriProvider(IEnvironmentProvider environmentProvider)
        {
            _environmentProvider = environmentProvider;
        }
        public Uri GetConfigUri()
        {
            var baseUri = _environmentProvider.GetEnvironment() == ApplicationEnvironment.Production
                ? ReleaseBaseUri
                : TestBaseUri;

            return new Uri($"{baseUri}/api/v1.0/EnvironmentEvents/config");
        }
    }
}
