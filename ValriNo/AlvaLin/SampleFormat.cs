/*
 * Two format enums, each holding only a none value of -1.
 */
namespace AlvaLin
{
	public enum SampleFormat
	{
		FM_SAMPLE_FMT_NONE = -1
	}

	public enum PixelFormat
	{
		FM_PIX_FMT_NONE = -1
	}
}
