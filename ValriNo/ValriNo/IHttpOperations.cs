/*
 * Contracts for fetching a page's text by URL and for decoding an encoded string.
 */
using System.Net;

namespace ValriNo
{
    public interface IHttpOperations
    {
        string RequestSource(string url, WebHeaderCollection headers = null, string authKey = null, bool withCookies = true);
    }

    public interface IUrlDecoder
    {
        string Decode(string source);
    }
}
