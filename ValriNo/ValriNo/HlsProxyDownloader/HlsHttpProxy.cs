/*
 * Serves HLS downloads over local HTTP. Each HlsDownloader is registered under an increasing
 * numeric path on a localhost port chosen at construction, and a GET or POST to that path streams
 * the video chunks into the response. StartListener blocks its thread forever, accepting requests
 * one at a time and handing each to a task, so several downloads can stream at once.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace ValriNo.HlsProxyDownloader
{
    public class HlsHttpProxy
    {
        private readonly HttpListener _listener;

        private int _currentProxyPathId;
        private const string ProxyUrlTemplate = "http://localhost:{0}/";
        private readonly string _proxyUrl;
        private readonly ConcurrentDictionary<string, HlsDownloader> _proxyLinksToDownloaderMap =
            new ConcurrentDictionary<string, HlsDownloader>();

        public HlsHttpProxy()
        {
            _listener = new HttpListener();
            // Uses the first port from 48654 to 48998 that appears in no active TCP connection or
            // listener; construction throws if all of them are busy.
            _proxyUrl = string.Format(ProxyUrlTemplate, GetFreePort());
            _listener.Prefixes.Add(_proxyUrl);
        }

        public void StartListener()
        {
            _listener.Start();
            while (true)
            {
                var context = _listener.GetContext();
                
                // HEAD requests get an empty response at once, and no download starts.
                if (context.Request.HttpMethod == "HEAD")
                {
                    context.Response.Close();
                }
                else if (context.Request.HttpMethod == "GET" || context.Request.HttpMethod == "POST")
                {
                    Task.Factory.StartNew(() =>
                    {
                        // An unknown path or a failed chunk still ends the response, so the client does not wait.
                        try
                        {
                            _proxyLinksToDownloaderMap[context.Request.Url.Segments[1]].StartDownload(
                                context.Response.OutputStream);

                            context.Response.OutputStream.Flush();
                        }
                        finally
                        {
                            context.Response.OutputStream.Close();
                            context.Response.Close();
                        }
                    });
                }
            }
        }

        public string CreateDownloadLink(HlsDownloader hlsDownloader)
        {
            _proxyLinksToDownloaderMap[_currentProxyPathId.ToString()] = hlsDownloader;
            var proxyLink = _proxyUrl + _currentProxyPathId;
            _currentProxyPathId++;

            return proxyLink;
        }

        private bool IsPortAvailable(ushort port)
        {
            var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();

            var tcpConnectionInformationItems = ipGlobalProperties.GetActiveTcpConnections();
            var localActiveTCPPorts = ipGlobalProperties.GetActiveTcpListeners();

            var portIsAvailable = tcpConnectionInformationItems.All(tcpi => tcpi.LocalEndPoint.Port != port) &&
                                  localActiveTCPPorts.All(l => l.Port != port);

            return portIsAvailable;
        }

        private int GetFreePort()
        {
            for (ushort port = 48654; port < 48999; port++)
            {
                if (IsPortAvailable(port))
                {
                    return port;
                }
            }

            throw new Exception("There is no available port in range");
        }
    }
}
