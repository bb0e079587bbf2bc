/*
 * Fetches remote settings with a GET to the provider's URI and parses the JSON into BigDataConfig.
 * Any exception, whether from the URI provider, the request or parsing, returns null. The runner
 * treats null as collection disabled.
 */
using System;
using Common.Tools;
using DataCollection.Data.Transport;
using Newtonsoft.Json;

namespace DataCollection.Services
{
    public class BigDataConfigRequester
    {
        private readonly IConfigUriProvider _configUriProvider;

        public BigDataConfigRequester(IConfigUriProvider configUriProvider)
        {
            _configUriProvider = configUriProvider;
        }

        public BigDataConfig GetConfig()
        {
            try
            {
                var getter = new GetRequester(_configUriProvider.GetConfigUri());
                return JsonConvert.DeserializeObject<BigDataConfig>(getter.GetResult(60));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
