/*
 * Parses a web page URL. GenerateSite picks the site handler from the host and checks
 * connectivity, and ParseSite then runs an optional login step before parsing. GenerateSite may
 * rewrite the URL with a scheme, and later parsing and Path use the rewritten form.
 */
using ValriNo;
using AlvaLin;
using NLog;

namespace EvdaLor
{
    public class WebsiteParser : ISiteParser
    {
        /// <summary>
        /// Not readonly because TryFind may prefix a scheme through the ref argument.
        /// </summary>
        private string _url;
        private readonly bool _snifferEnabled;
        private uint _error;
        private string _errorMessage;
        private ISite _site;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public WebsiteParser(string url, bool snifferEnabled)
        {
            _url = url;
            _snifferEnabled = snifferEnabled;
        }

        public uint Error
        {
            get { return _error; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        public void GenerateSite()
        {
            // The handler is found before the connectivity check but assigned only afterwards, so
            // if IsAlive throws, _site stays null and ParseSite returns null.
            AbstractSite site = HtmlParserHelper.TryFind(ref _url, _snifferEnabled);
            HtmlParserHelper.IsAlive(_url);

            _site = site;
        }

        public AbstractInfo ParseSite(uint error, string errorMessage)
        {
            _error = error;
            _errorMessage = errorMessage;
            if (_site == null)
            {
                return null;
            }

            // A failed login, or a required login with no stored credentials, sets the error, so
            // the parse below is skipped.
            CheckLogin(_site, _url);

            AbstractInfo info = null;
            if (_error == ErrorCode.ERROR_SUCCESS)
            {
                _error = _site.Parse(_url, out info);
            }
            return info;
        }

        public bool NeedToProcessSniffer()
        {
            return _snifferEnabled;
        }

        public SiteID SiteID
        {
            get
            {
                return _site != null ? _site.SiteID : SiteID.NotSupported;
            }
        }

        /// <summary>
        /// Stored credentials come first: a failed login sets LOGIN_FAILED. With none stored, a
        /// site that demands login yields AUTH_NEEDED; otherwise the error is left untouched.
        /// </summary>
        private void CheckLogin(ISite site, string url)
        {
            if (site.LoginInfoExists())
            {
                if (!site.Login(url))
                {
                    _errorMessage = "CheckLogin failed";
                    Logger.Warn(_errorMessage);
                    _error = ParserError.LOGIN_FAILED;
                }
            }
            else if (site.MandatoryLogin) 
            {
                _errorMessage = "CheckLogin auth needed";
                Logger.Warn(_errorMessage);
                _error = ParserError.AUTH_NEEDED;
            }
        }

        public string Path()
        {
            return _url;
        }
    }
}
