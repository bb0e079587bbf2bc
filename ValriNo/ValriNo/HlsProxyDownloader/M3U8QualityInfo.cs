/*
 * Immutable pair of a video quality and a bandwidth, used by M3U8Parser as the key of a playlist's
 * variant map.
 */
namespace ValriNo.HlsProxyDownloader
{
    public class M3U8QualityInfo
    {
        public M3U8QualityInfo(VideoQuality foundedQuality, int bandwidth)
        {
            FoundedQuality = foundedQuality;
            Bandwidth = bandwidth;
        }

        public VideoQuality FoundedQuality { get; }
        public int Bandwidth { get; }
    }
}
