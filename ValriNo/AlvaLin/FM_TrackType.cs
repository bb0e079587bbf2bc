/*
 * Hexadecimal track-kind codes; TrackDownloadInfo stores one as its TrackType.
 */
namespace AlvaLin
{
	public enum FM_TrackType
	{
		FM_TRACK_VIDEO = 0x10,
		FM_TRACK_AUDIO = 0x20,
		FM_TRACK_SUBTITLE = 0x40,
		FM_TRACK_OTHER = 0x80,
		FM_TRACK_MAX_NUMBER = 0x90,
		FM_TRACK_ALL = 0xf0
	}
}
