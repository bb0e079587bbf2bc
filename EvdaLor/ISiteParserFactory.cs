/*
 * Creates the parsers HtmlParser needs for redirects and the sniffer fallback; it is injectable
 * through HtmlParser's second constructor.
 */
namespace EvdaLor
{
    public interface ISiteParserFactory
    {
        ISiteParser CreateWith(string url, bool withSniffer); 
        ISiteParser CreateWith(string url, string filename);
        ISiteParser CreateSnifferCheckerParameters(string url);
    }
}
