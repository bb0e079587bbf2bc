/*
 * Wraps a local URL file as an ISiteParser. GenerateSite must be called first to create the
 * UrlFile site; ParseSite then reads the stored file path and puts the original URL on the result.
 * It never asks for the sniffer fallback, and Path returns the file path rather than the URL.
 */
using ValriNo;
using ValriNo.SupportedSite;
using AlvaLin;

namespace EvdaLor
{
    public  class FileParser : ISiteParser
    {
        private readonly string _urlFilePath;
        private readonly string _url;
        /// <summary>
        /// Holds the error passed into ParseSite until the site's Parse result replaces it.
        /// </summary>
        private uint _error;
        private string _errorMessage;
        private ISite _site;

        public FileParser(string url, string urlFilePath)
        {
            _url = url;
            _urlFilePath = urlFilePath;
        }

        public void GenerateSite()
        {
            _site = new SupportedSite.UrlFile();
        }

        public AbstractInfo ParseSite(uint error, string errorMessage)
        {
            _error = error;
            _errorMessage = errorMessage;
            // Without a prior GenerateSite call, the caller's error and message are kept and null
            // is returned.
            if (_site == null)
            {
                return null;
            }

            AbstractInfo info;
            // The incoming error is not checked before parsing; the site's own result code
            // replaces it.
            _error = _site.Parse(_urlFilePath, out info);
            // The result carries the caller's URL, not the file path that was parsed.
            info.m_url = _url;
            return info;
        }

        public uint Error
        {
            get { return _error; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        public bool NeedToProcessSniffer()
        {
            return false;
        }

        public SiteID SiteID
        {
            get { return _site != null ? _site.SiteID : SiteID.NotSupported; }
        }

        public string Path()
        {
            return _urlFilePath;
        }
    }
}
