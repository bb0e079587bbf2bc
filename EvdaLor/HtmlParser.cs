/*
 * Runs site parsing on a BackgroundWorker. Open hands the injected ISiteParser to CreateInfo on a
 * worker thread, and the completion handler stores the result and sets isCompleted, so callers
 * poll isCompleted before reading MediaInfo, Error and ErrorMessage. CreateInfo asks the parser to
 * build its site, mapping each exception type to a numeric error code, and then parses. A redirect
 * code restarts the sequence with a new parser from the factory, and a failed or empty result can
 * fall back to a sniffer parser. Every step overwrites the shared error fields.
 */
using System;
using System.ComponentModel;
using System.Net.Sockets;
using AlvaLin;
using GlobalSettings;
using NLog;
using SupportedSite;

namespace EvdaLor
{
    public class HtmlParser : IParser
    {
        private ISiteParser _siteParser;
        private readonly ISiteParserFactory _factory;

        private uint _error;
        private string _errorMessage;
        /// <summary>
        /// Set by the completion handler and never cleared in this class.
        /// </summary>
        private bool _isCompleted;
        private AbstractInfo _info;
        private BackgroundWorker _worker;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Uses the default factory, which builds website, file and sniffer parsers.
        /// </summary>
        public HtmlParser(ISiteParser siteParser) : this(siteParser, new SiteParserFactory())
        {
        }

        public HtmlParser(ISiteParser siteParser, ISiteParserFactory factory)
        {
            _siteParser = siteParser;
            _factory = factory;
        }

        public void Open()
        {
            _worker = new BackgroundWorker
            {
                WorkerSupportsCancellation = true
            };
            _worker.DoWork += WorkerDoOpen;
            _worker.RunWorkerCompleted += WorkerOpenCompleted;
            // The parser goes in as the worker argument; ProcessSniffer may later replace
            // _siteParser on the worker thread.
            _worker.RunWorkerAsync(_siteParser);
        }

        /// <summary>
        /// Requires a prior Open, since _worker is used without a null check; Cancel has the same
        /// precondition.
        /// </summary>
        public void Close()
        {
            _worker.Dispose();
            _worker = null;
        }

        public void Cancel()
        {
            _worker.CancelAsync();
        }

        public uint Error
        {
            get { return _error; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        public bool isCompleted
        {
            get { return _isCompleted; }
        }

        public AbstractInfo MediaInfo
        {
            get { return _info; }
        }

        public SiteID CurrentSite
        {
            get { return _siteParser != null ? _siteParser.SiteID : SiteID.NotSupported; }
        }

        private void WorkerOpenCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The cast yields null when CreateInfo returned null, for example after a GenerateSite
            // exception.
            _info = e.Result as AbstractInfo;
            _isCompleted = true;
        }

        private void WorkerDoOpen(object sender, DoWorkEventArgs e)
        {
            e.Result = CreateInfo((ISiteParser) e.Argument);
        }

        private AbstractInfo CreateInfo(ISiteParser siteParser)
        {
            // Reset at the start of every call, including the recursive redirect calls, so only
            // the last attempt's code survives.
            _error = ErrorCode.ERROR_SUCCESS;

            // The shared HttpGen cookies are cleared on every attempt, including redirect
            // recursion.
            HttpGen.Instance().ClearCookie();
            
            try
            {
               // Each exception type below maps to its own error code; any other exception is
               // reported as an input URL error.
               siteParser.GenerateSite();
            }
            catch (UnsupportedSiteException ex)
            {
                _errorMessage = "Exeption in DoOpen: " + ex.Message + " " + ex.StackTrace;
                Logger.Warn(_errorMessage);
                _error = ParserError.UNSUPPORTED_SITE;
            }
            catch (SocketException ex)
            {
                _errorMessage = "Exeption in DoOpen: " + ex.Message + " " + ex.StackTrace;
                Logger.Warn(_errorMessage);
                _error = ConnectionError.FromSocketException(ex);
            }
            catch (InternetNotConnectedException ex)
            {
                _errorMessage = "Exeption in DoOpen: " + ex.Message + " " + ex.StackTrace;
                Logger.Warn(_errorMessage);
                _error = ConnectionError.NetworkDown;
            }
            catch (ProxyErrorException ex)
            {
                _errorMessage = "Exeption in DoOpen: " + ex.Message + " " + ex.StackTrace;
                Logger.Warn(_errorMessage);
                _error = ConnectionError.ProxyError;
            }
            catch (Exception e)
            {
                _errorMessage = "Exeption in DoOpen: " + e.Message + " " + e.StackTrace;
                Logger.Warn(_errorMessage);
                _error = ParserError.INPUT_URL_ERROR;
            }

            // Parsing happens only when site generation succeeded; otherwise null is returned with
            // the code set above.
            if (_error == ErrorCode.ERROR_SUCCESS)
            {
                var info = ProcessSite(siteParser);

                // On a redirect, the method recurses with a fresh parser for the redirect URL that
                // keeps the current sniffer setting. The returned info gets the original URL,
                // redirect URL and site ID. If the recursion yields null, the flow continues with
                // the first info and the recursive call's error.
                if (_error == ParserError.VIDEO_FROM_OTHER_SITE)
                {
                    var redirectedInfo = CreateInfo(_factory.CreateWith(info.m_redirectUrl, siteParser.NeedToProcessSniffer()));
                    if (redirectedInfo != null)
                    {
                        redirectedInfo.m_redirectUrl = info.m_redirectUrl;
                        redirectedInfo.m_url = info.m_url;
                        redirectedInfo.m_siteID = info.m_siteID;
                        return redirectedInfo;
                    }
                }

                // Falls back to the sniffer when parsing failed, or when it succeeded with a
                // single-video result holding no links, but only if the parser allows it. Example:
                // a sniffer-enabled WebsiteParser returning a SingleVideoInfo with VideoLink.Count
                // == 0 leads to ProcessSniffer. ProcessSniffer works from the _siteParser field,
                // which after a redirect is still the outer parser, not the one passed here.
                if (_error != ErrorCode.ERROR_SUCCESS ||
                    (_error == ErrorCode.ERROR_SUCCESS && info is SingleVideoInfo &&
                     (info as SingleVideoInfo).VideoLink.Count == 0))
                {
                    if (siteParser.NeedToProcessSniffer())
                    {
                        return ProcessSniffer();
                    }
                }
                return info;
            }
            return null;
        }

        private AbstractInfo ProcessSite(ISiteParser parameters)
        {
            try
            {
                // The current error and message are handed in so the parser can skip parsing when
                // generation failed; afterwards the parser's own values replace them.
                AbstractInfo info = parameters.ParseSite(_error, _errorMessage);
                _error = parameters.Error;
                _errorMessage = parameters.ErrorMessage;
                return info;
            }
            catch (ValriNo.SupportedSite.ParserException e)
            {
                _errorMessage = "Exeption in ProcessSite: " + e.Message + " " + e.StackTrace;
                Logger.Warn(_errorMessage);
                // A ParserException may carry its own code; without one, the generic parsing error
                // is used.
                _error = (uint) (e.Error ?? ParserError.PARSING_ERROR);
            }
            catch (System.Net.WebException e)
            {
                _errorMessage = "Exeption in ProcessSite: " + e.Message + " " + e.StackTrace;
                Logger.Warn(_errorMessage);
                _error = ConnectionError.FromWebException(e);
            }
            catch (SocketException e)
            {
                _errorMessage = "Exeption in ProcessSite: " + e.Message + " " + e.StackTrace;
                Logger.Warn(_errorMessage);
                _error = ConnectionError.FromSocketException(e);
            }
            catch (Exception e)
            {
                _errorMessage = "Exeption in ProcessSite: " + e.Message + e.StackTrace;
                Logger.Warn(_errorMessage);
                _error = ParserError.UNKNOWN_ERROR;
            }
            // Reached only after an exception; the error fields then describe why null was
            // returned.
            return null;
        }

        private AbstractInfo ProcessSniffer()
        {
            // Clearing the error is required because SnifferSiteParser.ParseSite parses only when
            // the incoming error is success.
            _error = ErrorCode.ERROR_SUCCESS;
            // Replaces the stored parser, so CurrentSite afterwards reports the sniffer site's ID.
            _siteParser = _factory.CreateSnifferCheckerParameters(_siteParser.Path());
            return ProcessSite(_siteParser);
        }
    }

    /// <summary>
    /// CreateInfo maps this to ParserError.UNSUPPORTED_SITE.
    /// </summary>
    internal class UnsupportedSiteException : Exception
    {
        public UnsupportedSiteException()
        {
        }
    }

    /// <summary>
    /// Thrown by HtmlParserHelper.CheckInternet when the DNS lookup fails; CreateInfo maps it to
    /// ConnectionError.NetworkDown.
    /// </summary>
    internal class InternetNotConnectedException : Exception
    {
        public InternetNotConnectedException()
        {
        }
    }

    /// <summary>
    /// Thrown when the test request through a configured proxy fails; CreateInfo maps it to
    /// ConnectionError.ProxyError.
    /// </summary>
    internal class ProxyErrorException : Exception
    {
        public ProxyErrorException()
        {
        }
    }
}
