/*
 * Builds HttpWebRequest objects that take their proxy settings from GlobalInfo and keep cookies in
 * a separate CookieContainer for each managed thread id. One process-wide instance is created
 * lazily under a lock, and creating it also raises the connection limit and turns on lenient
 * header parsing. GlobalInfo must be set through Init before CreateRequest, because InitProxy
 * reads its fields. Cookies from responses read through GetResponse go into the calling thread's
 * container, so that thread's later requests send them again.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using ValriNo;

namespace GlobalSettings
{
    public class HttpGen: IHttpGen
    {
        public GlobalInfo GlobalInfo { get; private set; }
        /// <summary>
        /// Keyed by ManagedThreadId and accessed under the typeof(HttpGen) lock; tasks that run on
        /// the same pool thread therefore share one container.
        /// </summary>
        private Dictionary<int, CookieContainer> _cookieContainer = new Dictionary<int, CookieContainer>();
        static HttpGen m_instance = null;
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        HttpGen()
        {
            // Raises the limit on concurrent connections for each ServicePoint created after this,
            // so parallel requests to one host are not queued behind the small default.
            ServicePointManager.DefaultConnectionLimit = 100;
		}
        // Для .NET4.0
        public static bool ToggleAllowUnsafeHeaderParsing(bool enable)
        {
            //Get the assembly that contains the internal class
            Assembly aNetAssembly = Assembly.GetAssembly(typeof(System.Net.Configuration.SettingsSection));
            // Returns true only when the assembly, the internal type, its static Section instance
            // and the private field are all found; if any lookup fails, nothing is changed and
            // false is returned.
            if (aNetAssembly != null)
            {
                //Use the assembly in order to get the internal type for the internal class
                Type aSettingsType = aNetAssembly.GetType("System.Net.Configuration.SettingsSectionInternal");
                if (aSettingsType != null)
                {
                    //Use the internal static property to get an instance of the internal settings class.
                    //If the static instance isn't created allready the property will create it for us.
                    object anInstance = aSettingsType.InvokeMember("Section",
                      BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.NonPublic, null, null, new object[] { });

                    if (anInstance != null)
                    {
                        //Locate the private bool field that tells the framework is unsafe header parsing should be allowed or not
                        FieldInfo aUseUnsafeHeaderParsing = aSettingsType.GetField("useUnsafeHeaderParsing",
                          BindingFlags.NonPublic | BindingFlags.Instance);
                        if (aUseUnsafeHeaderParsing != null)
                        {
                            // The flag lives on a static settings instance, so the change applies
                            // to every request in the process, not only to those built here.
                            aUseUnsafeHeaderParsing.SetValue(anInstance, enable);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The outer null test skips the lock once the instance exists, and the inner test stops
        /// two racing first callers from both constructing it, so the header toggle runs once.
        /// </summary>
        public static HttpGen Instance()
        {
            if (m_instance == null)
            {
                lock (typeof(HttpGen))
                {
                    if (m_instance == null)
                    {
                        m_instance = new HttpGen();
                        ToggleAllowUnsafeHeaderParsing(true);
                    }
                }
            }

            return m_instance;
        }

        /// <summary>
        /// Creates the container on a thread's first call and returns the same one afterwards; the
        /// lookup and the insert run under the same lock as the other dictionary accesses.
        /// </summary>
        private CookieContainer GetCookieContainerPerThread()
        {
            var threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

            lock (typeof (HttpGen))
            {
                if (!_cookieContainer.ContainsKey(threadId))
                {
                    var cookieContainer = new CookieContainer();
                    _cookieContainer.Add(threadId, cookieContainer);
                }

                return _cookieContainer[threadId];
            }
        }

        public CookieContainer Cookie { get { return GetCookieContainerPerThread(); }}

        /// <summary>
        /// Swaps in an empty container only for a thread that already has one; a thread with no
        /// entry keeps none until its next request creates one lazily.
        /// </summary>
        public void ClearCookie()
        {
            var threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

            var cookieContainer = new CookieContainer();

            lock (typeof (HttpGen))
            {
                if (_cookieContainer.ContainsKey(threadId))
                {
                    _cookieContainer.Remove(threadId);

                    _cookieContainer.Add(threadId, cookieContainer);
                }
            }
        }

        public void Init(GlobalInfo info)
        {
            GlobalInfo = info;
        }

        /// <summary>
        /// With withCookies false the request gets no cookie container, so the thread's stored
        /// cookies are not sent with it.
        /// </summary>
        public HttpWebRequest CreateRequest(string url, bool withCookies = true)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);

            if (withCookies)
            {
                request.CookieContainer = GetCookieContainerPerThread();
            }
            
            InitProxy(request);

            return request;
        }

        /// <summary>
        /// Credentials are attached only when a proxy address is set and the username is non-empty;
        /// an empty m_proxy leaves the request on its default proxy.
        /// </summary>
        private void InitProxy(HttpWebRequest req)
        {
            if (!string.IsNullOrEmpty(GlobalInfo.m_proxy))
            {
                req.Proxy = new WebProxy(GlobalInfo.m_proxy);

                if (!string.IsNullOrEmpty(GlobalInfo.m_username))
                {
                    req.Proxy.Credentials = new NetworkCredential(GlobalInfo.m_username, GlobalInfo.m_password);
                }
            }
        }

        /// <summary>
        /// Returns the response on success. For an HTTP error status it returns the error response
        /// carried by the exception, without storing its cookies. Any other failure is logged and
        /// null is returned.
        /// </summary>
        public HttpWebResponse GetResponse(HttpWebRequest req)
        {
            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse) req.GetResponse();

                GetCookieContainerPerThread().Add(response.Cookies);
            }
            catch (WebException wex) when (wex.Status == WebExceptionStatus.ProtocolError)
            {
                return wex.Response as HttpWebResponse;
            }
            catch (Exception ex)
            {
                Logger.WarnException(@"HttpGen GetResponce failed", ex);
            }
            return response;
        }

        public bool UseProxy
        {
            get { return !string.IsNullOrEmpty(GlobalInfo.m_proxy); }
        }

        /// <summary>
        /// The request gets a new container holding only the given cookies, so the per-thread
        /// cookies are not sent with it.
        /// </summary>
        public HttpWebRequest CreateRequest(string url, CookieCollection cookieCollection )
        {
            var request = (HttpWebRequest)WebRequest.Create(url);

            request.CookieContainer = new CookieContainer();
            request.CookieContainer.Add( cookieCollection );
            
            InitProxy(request);

            return request;
        }
    }
}
