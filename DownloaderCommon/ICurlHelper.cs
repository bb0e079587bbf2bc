/*
 * Takes a URL and cookies, returns a string; a flag requests printed cookies.
 */
using System.Net;

namespace DownloaderCommon
{
    public interface ICurlHelper
    {
        string Start(string url, CookieCollection cookieCollection, bool isPrintCookiesToOut = false);
    }
}
