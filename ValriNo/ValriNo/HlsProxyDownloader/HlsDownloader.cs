/*
 * Writes an HLS video to a stream by fetching each chunk of a parsed playlist in order and copying
 * its bytes out. Chunk paths are resolved against the folder of the playlist endpoint URL.
 */
using System;
using System.IO;
using System.Net;

namespace ValriNo.HlsProxyDownloader
{
    public class HlsDownloader
    {
        private readonly HlsDownloadInfo _hlsDownloadInfo;

        public HlsDownloader(HlsDownloadInfo hlsDownloadInfo)
        {
            _hlsDownloadInfo = hlsDownloadInfo;
        }

        public void StartDownload(Stream outputStream)
        {
            Download(_hlsDownloadInfo.M3U8Content, _hlsDownloadInfo.VideoDownloadEndpointUrl, outputStream);
        }

        private void Download(M3U8Content content, string url, Stream stream)
        {
            var downloadUrl = url.Substring(0, url.LastIndexOf("/") + 1);

            foreach (var chunk in content.Chunks)
            {
                var result = DownloadBytes(new Uri(new Uri(downloadUrl), chunk).AbsoluteUri);

                try
                {
                    stream.Write(result, 0, result.Length);
                }
                catch (Exception)
                {
                    // A failed write, such as the reading client closing the stream, ends the
                    // download quietly; errors from WebClient are not caught here and reach the
                    // caller.
                    return;
                }

                stream.Flush();
            }
        }

        private byte[] DownloadBytes(string url)
        {
            using (var webClient = new WebClient())
            {
                return webClient.DownloadData(url);
            }
        }
    }

    public class HlsDownloadInfo
    {
        public HlsDownloadInfo(M3U8Content m3u8Content, string videoDownloadEndpointUrl)
        {
            M3U8Content = m3u8Content;
            VideoDownloadEndpointUrl = videoDownloadEndpointUrl;
        }

        public M3U8Content M3U8Content { get; private set; }
        public string VideoDownloadEndpointUrl { get; private set; }
    }
}
