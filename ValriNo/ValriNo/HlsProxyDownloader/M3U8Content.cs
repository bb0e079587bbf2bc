/*
 * Holds what M3U8Parser extracts from a playlist: variant URIs by quality, chunk URIs in order,
 * their summed duration and the last variant URI.
 */
using System.Collections.Generic;

namespace ValriNo.HlsProxyDownloader
{
    public class M3U8Content
    {
        public Dictionary<M3U8QualityInfo, string> Qualities { get; set; }
        public List<string> Chunks { get; set; }
        public double Duration { get; set; }
        public string Url { get; set; }

        public M3U8Content()
        {
            Qualities = new Dictionary<M3U8QualityInfo, string>();
            Chunks = new List<string>();
        }
    }
}
