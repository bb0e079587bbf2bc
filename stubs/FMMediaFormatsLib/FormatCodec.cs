// Stand-in for the vendor's FMMediaFormatsLib COM types (not to be had here): plain holders of
// the codec fields that AlvaLin's FormatCodecVideoAdapter / FormatCodecAudioAdapter read.
namespace FMMediaFormatsLib
{
    public class FormatCodecVideo
    {
        public int AspectX { get; set; }
        public int AspectY { get; set; }
        public int Bitrate { get; set; }
        public string CodecBSTR { get; set; }
        public int AVCodecID { get; set; }
        public int CodecTag { get; set; }
        public int FrameAspectX { get; set; }
        public int FrameAspectY { get; set; }
        public double FrameRate { get; set; }
        public int Height { get; set; }
        public int IsUseExtraData { get; set; }
        public int PassCount { get; set; }
        public int PixelFormat { get; set; }
        public int TimeBaseDen { get; set; }
        public int TimeBaseNum { get; set; }
        public int Type { get; set; }
        public int Width { get; set; }
    }

    public class FormatCodecAudio
    {
        public int Bitrate { get; set; }
        public int ChannelLayout { get; set; }
        public int Channels { get; set; }
        public string CodecBSTR { get; set; }
        public int AVCodecID { get; set; }
        public int CodecTag { get; set; }
        public int FrameSize { get; set; }
        public int IsUseExtraData { get; set; }
        public string Language { get; set; }
        public int SampleFormat { get; set; }
        public int SampleRate { get; set; }
        public int Type { get; set; }
    }
}
