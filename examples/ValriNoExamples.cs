/*
 * Registers the hls command. It fetches and parses the playlist, hands an HlsDownloader for it to
 * a local HlsHttpProxy to get a link, starts the proxy's listener and downloads that link into the
 * out file.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using GlobalSettings;
using ValriNo;
using ValriNo.HlsProxyDownloader;

namespace Examples
{
    public static partial class Program
    {
        static void RegisterValriNoExamples()
        {
            // hls <playlist-url> <out-file>: downloads the stream through the local HLS proxy
            Commands["hls"] = args =>
            {
                GlobalSettings.GlobalSettings.Init(new GlobalInfo());
                var content = new M3U8Parser().Parse(HTTPOperations.Instance.RequestSource(args[0]));
                var proxy = new HlsHttpProxy();
                var link = proxy.CreateDownloadLink(new HlsDownloader(new HlsDownloadInfo(content, args[0])));
                // The listener runs on a background thread so it does not keep the process alive.
                // The 200 ms sleep is the only wait for it to start before the download begins.
                new Thread(proxy.StartListener) { IsBackground = true }.Start();
                Thread.Sleep(200);
                using (var client = new WebClient())
                    client.DownloadFile(link, args[1]);
                // The chunk count and duration come from the parsed playlist; the byte count is
                // the size of the file actually written.
                Console.WriteLine($"{content.Chunks.Count} chunks, {content.Duration} s, {new FileInfo(args[1]).Length} bytes via {link}");
            };
        }
    }
}
