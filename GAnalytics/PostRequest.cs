/*
 * Posts an encoded hit body to one fixed address, using a new WebClient on each call.
 */
using System;
using System.Net;

namespace GAnalytics
{
    public class PostRequest : IWebClient
    {
        private readonly Uri _address;

        public PostRequest(Uri address)
        {
            _address = address;
        }

        // Analytics are best effort: a hit that can't be delivered is dropped.
        public void Post(byte[] data)
        {
            try
            {
                using (var client = new WebClient())
                {
                    // Matches the name=value&name=value body that the parameters build. Only
                    // WebException is caught; other exceptions reach the caller.
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    client.UploadData(_address, "POST", data);
                }
            }
            catch (WebException)
            {
            }
        }
    }
}
