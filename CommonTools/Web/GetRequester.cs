using System;
using System.Net.Http;

namespace Common.Tools
{
    // An HTTP GET of one address within a time limit, giving the body text.
    public class GetRequester
    {
        private readonly Uri _uri;

        public GetRequester(Uri uri)
        {
            _uri = uri;
        }

        public string GetResult(int seconds)
        {
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(seconds) })
                return client.GetStringAsync(_uri).Result;
        }
    }
}
