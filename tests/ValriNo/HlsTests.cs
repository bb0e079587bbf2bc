/*
 * Exercises the HLS path. M3U8Parser is tested on a master playlist and on a media playlist.
 * HlsHttpProxy is then tested relaying a two-segment stream served by LocalServer. In the proxy
 * test, the playlist is fetched with HTTPOperations, parsed, and wrapped in an HlsDownloader. That
 * downloader is registered with the proxy to obtain a link, and the body served at that link is
 * checked to equal the segments joined in order.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using GlobalSettings;
using Tests.Helpers;
using ValriNo;
using ValriNo.HlsProxyDownloader;
using Xunit;

namespace Tests.ValriNo
{
    public class HlsTests
    {
        [Fact]
        public void M3U8Parser_reads_the_qualities_of_a_master_playlist()
        {
            var content = new M3U8Parser().Parse("#EXTM3U\n" +
                "#EXT-X-STREAM-INF:PROGRAM-ID=1,BANDWIDTH=800000,VIDEO=\"720p\"\nhigh/index.m3u8\n" +
                "#EXT-X-STREAM-INF:PROGRAM-ID=1,BANDWIDTH=200000,VIDEO=\"144p\"\nlow/index.m3u8\n");

            // Re-keys the qualities by their FoundedQuality so each variant's URI can be looked up
            // by resolution.
            var qualities = content.Qualities.ToDictionary(q => q.Key.FoundedQuality, q => q.Value);
            Assert.Equal("high/index.m3u8", qualities[VideoQuality.p720]);
            Assert.Equal("low/index.m3u8", qualities[VideoQuality.p144]);
            // The first key carries 800000, so Qualities keeps the playlist's order, where the
            // 720p entry comes first.
            Assert.Equal(800000, content.Qualities.Keys.First().Bandwidth);
            // Url points at the 144p entry, which in this playlist is both the last listed and the
            // lowest bandwidth.
            Assert.Equal("low/index.m3u8", content.Url);
            // Text without the #EXTM3U header is rejected with an exception.
            Assert.Throws<InvalidOperationException>(() => new M3U8Parser().Parse("not a playlist"));
        }

        [Fact]
        public void M3U8Parser_reads_the_chunks_and_duration_of_a_media_playlist_with_crlf_lines()
        {
            // Uses CRLF line endings throughout; the duration is the sum of the EXTINF values, 4.5
            // + 2.25 = 6.75, compared to three decimals.
            var content = new M3U8Parser().Parse("#EXTM3U\r\n#EXT-X-VERSION:3\r\n#EXTINF:4.5,\r\na.ts\r\n#EXTINF:2.25,\r\nb.ts\r\n#EXT-X-ENDLIST\r\n");
            Assert.Equal(new[] { "a.ts", "b.ts" }, content.Chunks);
            Assert.Equal(6.75, content.Duration, 3);
        }

        [Fact]
        public void HlsHttpProxy_serves_the_stream_joined_from_relative_and_absolute_chunks()
        {
            // One tiny segment and one of 5000 bytes, whose values wrap modulo 256, so both order
            // and length show in the joined result.
            var chunks = new[] { new byte[] { 1, 2, 3 }, Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray() };
            // The server URL is unknown until the server exists, so the handler captures this
            // variable and it is filled in below, before any request.
            string url = null;
            using (var server = new LocalServer(context =>
            {
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/hls/index.m3u8":
                        // seg0.ts is relative to the playlist and resolves to /hls/seg0.ts; the
                        // second entry is absolute and points outside /hls/.
                        LocalServer.Write(context, $"#EXTM3U\n#EXTINF:2.0,\nseg0.ts\n#EXTINF:2.0,\n{url}other/seg1.ts\n#EXT-X-ENDLIST\n", "application/vnd.apple.mpegurl");
                        break;
                    case "/hls/seg0.ts":
                        LocalServer.Write(context, chunks[0]);
                        break;
                    case "/other/seg1.ts":
                        LocalServer.Write(context, chunks[1]);
                        break;
                }
            }))
            {
                url = server.Url;
                GlobalSettings.GlobalSettings.Init(new GlobalInfo());
                var playlistUrl = server.Url + "hls/index.m3u8";
                var content = new M3U8Parser().Parse(HTTPOperations.Instance.RequestSource(playlistUrl));

                var proxy = new HlsHttpProxy();
                var link = proxy.CreateDownloadLink(new HlsDownloader(new HlsDownloadInfo(content, playlistUrl)));
                // StartListener runs on a background thread so the test can continue and the
                // thread cannot keep the process alive; the short sleep lets it start before the
                // client connects.
                new Thread(proxy.StartListener) { IsBackground = true }.Start();
                Thread.Sleep(200);

                using (var client = new WebClient())
                    Assert.Equal(chunks[0].Concat(chunks[1]).ToArray(), client.DownloadData(link));
                using (var client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                    Assert.Empty(client.GetByteArrayAsync(link + "0").Result);
            }
        }
    }
}
