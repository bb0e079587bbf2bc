/*
 * Wraps an int format code with implicit conversions both ways, and maps known codes to a file
 * extension string through ToString.
 */
using System;

namespace AlvaLin
{
	[Serializable]
	public class FormatType
	{
		public const int UNKNOWN = 0x0000000;
		public const int FLV     = 0x0000001;
		public const int MP4     = 0x0000002;
		public const int GP3     = 0x0000003;
		public const int AAC     = 0x0000004;
		public const int MPG     = 0x0000005;
		public const int WEBM    = 0x0000006;
        public const int MKV     = 0x0000007;
		/// <summary>
		/// Video and YouTubeDashVideo are aliases of UNKNOWN and MP4, so they share those codes and
		/// those ToString results.
		/// </summary>
		public const int Video   = UNKNOWN;
		public const int YouTubeDashVideo = MP4;

		public int m_format;

		public static implicit operator FormatType(int type)
		{
			return new FormatType() { m_format = type };
		}

		public static implicit operator int(FormatType type)
		{
			return type.m_format;
		}

		public override string ToString()
		{
			switch (m_format) {
				case FormatType.FLV:
					return "flv";
				case FormatType.MP4:
					return "mp4";
				case FormatType.GP3:
					return "3gp";
				case FormatType.AAC:
					return "aac";
				case FormatType.MPG:
					return "mpg";
                case FormatType.WEBM:
                    return "webm";
                case FormatType.MKV:
                    return "mkv";				
				// UNKNOWN, and any code not listed, gives null rather than a string; for example 5
				// gives "mpg" but 9 gives null.
				default:
					return null;
			}
		}
	}
}
