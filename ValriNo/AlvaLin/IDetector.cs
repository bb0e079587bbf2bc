/*
 * Detector contract: Open on one SingleVideoInfo at a DetectMode, then poll completion and error.
 */
namespace AlvaLin
{
    public interface IDetector
    {
        bool Open( SingleVideoInfo info, DetectMode level );
        bool isCompleted { get; }
        uint Error { get; }
    }
}
