/*
 * Holds a copy of the audio codec settings read from an FMMediaFormatsLib FormatCodecAudio, stored
 * in the plain public fields of a serializable class.
 */
using System;
using FMMediaFormatsLib;

namespace AlvaLin
{
	[Serializable]
	public sealed class FormatCodecAudioAdapter
	{
		public int          Bitrate = 0;
		public ChannelLayout ChannelLayout;
		public int          Channels = 0;
		public string       CodecBSTR = null;
        public CodecID      CodecID;
        public int          CodecTag = 0;
		public int          FrameSize = 0;
		public int          IsUseExtraData = 0;
		public string       Language = null;
		public SampleFormat SampleFormat = AlvaLin.SampleFormat.FM_SAMPLE_FMT_NONE;
		public int          SampleRate = 0;
		public int          Type = 0;

        /// <summary>
        /// Leaves every field at its initializer default: SampleFormat at FM_SAMPLE_FMT_NONE, and
        /// the enum fields without initializers at their zero value.
        /// </summary>
        public FormatCodecAudioAdapter() { }

		public FormatCodecAudioAdapter(FormatCodecAudio fmAudio)
		{			
			this.Bitrate = fmAudio.Bitrate;
			// Enum casts do not check the value, so a number with no named member is kept as it
			// is.
			this.ChannelLayout = (ChannelLayout)fmAudio.ChannelLayout;
			this.Channels = fmAudio.Channels;
			this.CodecBSTR = fmAudio.CodecBSTR;
            this.CodecID = (CodecID)fmAudio.AVCodecID;
			this.CodecTag = fmAudio.CodecTag;
			this.FrameSize = fmAudio.FrameSize;
			this.IsUseExtraData = fmAudio.IsUseExtraData;
			this.Language = fmAudio.Language;
			this.SampleFormat = (SampleFormat)fmAudio.SampleFormat;
			this.SampleRate = fmAudio.SampleRate;
			this.Type = fmAudio.Type;
		}
	}
}
