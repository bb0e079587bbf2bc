/*
 * Records a track's kind, its number and its demux details.
 */
namespace AlvaLin
{
    using System.Collections.Generic;

    public sealed class TrackDownloadInfo
    {
        public class DemuxInfoType
        {
            public List<int> SampleSizeInfo { get; set; }
        }
        
        public FM_TrackType TrackType { get; set; }
        public uint TrackNumber { get; set; }
        public DemuxInfoType DemuxInfo { get; set; }

        public TrackDownloadInfo()
        {
            // Creates the demux holder so DemuxInfo is set after construction, though its
            // SampleSizeInfo starts null.
            DemuxInfo = new DemuxInfoType();
        }
    }
}
