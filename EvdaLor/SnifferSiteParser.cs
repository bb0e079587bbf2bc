/*
 * Parses a URL with the capture-library site directly, with no host matching or connectivity
 * check; HtmlParser falls back to it when normal parsing fails or finds no links.
 */
using ValriNo;
using ValriNo.SupportedSite;
using AlvaLin;

namespace EvdaLor
{
    public class SnifferSiteParser : ISiteParser
    {
        private readonly string _url;
        /// <summary>
        /// Created with the object, so GenerateSite has nothing to do and SiteID always comes from
        /// this site.
        /// </summary>
        private readonly ISite _site = new CaptureLibSite();

        public SnifferSiteParser(string url)
        {
            _url = url;
        }

        public void GenerateSite()
        {
        }

        public AbstractInfo ParseSite(uint error, string errorMessage)
        {
            AbstractInfo info = null;
            // Parses only when the incoming error is success, which is why ProcessSniffer clears
            // the error first. Otherwise null is returned and Error keeps its previous value.
            if (error == ErrorCode.ERROR_SUCCESS)
            {
                Error = _site.Parse(_url, out info);
            }
            return info;
        }

        public uint Error { private set; get; }
        
        public string ErrorMessage { get { return null; } }

        public bool NeedToProcessSniffer()
        {
            // HtmlParser reaches this parser only through ProcessSniffer, which returns its result
            // without checking this flag again.
            return true;
        }

        public SiteID SiteID
        {
            get { return _site.SiteID; }
        }

        public string Path()
        {
            return _url;
        }
    }
}
