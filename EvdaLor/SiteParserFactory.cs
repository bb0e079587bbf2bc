/*
 * Default factory: a URL with a sniffer flag gives a WebsiteParser, a URL plus file name gives a
 * FileParser, and the sniffer check gives a SnifferSiteParser.
 */
namespace EvdaLor
{
    internal class SiteParserFactory : ISiteParserFactory
    {
        public ISiteParser CreateWith(string url, bool withSniffer)
        {
            return new WebsiteParser(url, withSniffer);
        }

        public ISiteParser CreateWith(string url, string filename)
        {
            return new FileParser(url, filename);
        }

        /// <summary>
        /// The argument is whatever the previous parser's Path returned, which for FileParser is a
        /// file path.
        /// </summary>
        public ISiteParser CreateSnifferCheckerParameters(string url)
        {
            return new SnifferSiteParser(url);
        }
    }
}
