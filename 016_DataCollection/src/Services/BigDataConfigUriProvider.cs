using System;
using Common.Tools;

namespace DataCollection.Services
{
    public class BigDataConfigUriProvider : IConfigUriProvider
    {
        private readonly IEnvironmentProvider _environmentProvider;

        public BigDataConfigUriProvider(IEnvironmentProvider environmentProvider)
        {
            _environmentProvider = environmentProvider;
        }
        public Uri GetConfigUri()
        {
            var baseUri = _environmentProvider.GetEnvironment() == ApplicationEnvironment.Release
                ? "https://telemetry.vendor.example"
                : "http://telemetry-test.vendor.example";

            return new Uri($"{baseUri}/api/v1.0/EnvironmentEvents/config");
        }
    }
}
