/*
 * HTTP client abstraction: a settable timeout, a void Post of string content, an asynchronous
 * post, and string GETs taking text or Uri addresses.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Common.Tools.Web
{
    public interface IHttpClient
    {
        TimeSpan Timeout { get; set; }
        void Post(Uri requestUri, string content);
        Task PostAsync(Uri requestUri, HttpContent content);
        Task<string> GetStringAsync(string requestUri);
        Task<string> GetStringAsync(Uri requestUri);
    }
}
