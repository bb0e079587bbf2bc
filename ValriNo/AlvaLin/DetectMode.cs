/*
 * Four detection levels, passed as the second argument of IDetector.Open.
 */
namespace AlvaLin
{
	public enum DetectMode
	{
	    NORMAL, 
        FFMPEG,
        AUTO,
        DONTUSE
	}
}
