/*
 * Holds a copy of the video codec settings read from an FMMediaFormatsLib FormatCodecVideo in the
 * public fields of a serializable class. The copying constructor moves each field across one to
 * one.
 */
using System;
using FMMediaFormatsLib;

namespace AlvaLin
{
    [Serializable]
	public sealed class FormatCodecVideoAdapter
	{
		public int       AspectX = 0;
		public int       AspectY = 0;
		public int       Bitrate = 0;
		public string    CodecBSTR = null;
        public CodecID   CodecID;
        public int       CodecTag = 0;
		public int       FrameAspectX = 0;
		public int       FrameAspectY = 0;
		public double    FrameRate = 0;
		public int       Height = 0;
		public int       IsUseExtraData = 0;
		public int       PassCount = 0;
		public PixelFormat PixelFormat = AlvaLin.PixelFormat.FM_PIX_FMT_NONE;
		public int       TimeBaseDen = 0;
		public int       TimeBaseNum = 0;
		public int       Type = 0;
		public int       Width = 0;

        /// <summary>
        /// Gives an empty instance: numbers at 0, CodecBSTR null, PixelFormat at FM_PIX_FMT_NONE
        /// and CodecID at its zero value.
        /// </summary>
        public FormatCodecVideoAdapter() { }

		public FormatCodecVideoAdapter(FMMediaFormatsLib.FormatCodecVideo fmVideo)
		{				
			this.AspectX = fmVideo.AspectX;
			this.AspectY = fmVideo.AspectY;
			this.Bitrate = fmVideo.Bitrate;		
			this.CodecBSTR = fmVideo.CodecBSTR;
            // CodecID and PixelFormat are plain enum casts, so numeric values without a named
            // member pass through unchanged.
            this.CodecID = (CodecID)fmVideo.AVCodecID;
			this.CodecTag = fmVideo.CodecTag;
			this.FrameAspectX = fmVideo.FrameAspectX;
			this.FrameAspectY = fmVideo.FrameAspectY;
			// FrameRate is the only floating-point field and is copied without rounding.
			this.FrameRate = fmVideo.FrameRate;
			this.Height = fmVideo.Height;
			this.IsUseExtraData = fmVideo.IsUseExtraData;
			this.PassCount = fmVideo.PassCount;
			this.PixelFormat = (PixelFormat)fmVideo.PixelFormat;
			this.TimeBaseDen = fmVideo.TimeBaseDen;
			this.TimeBaseNum = fmVideo.TimeBaseNum;
			this.Type = fmVideo.Type;
			this.Width = fmVideo.Width;
		}
	}
}
