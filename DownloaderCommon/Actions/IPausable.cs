/*
 * Pause and resume control; DownloadAction pauses only while Working, resumes only while Paused.
 */
namespace DownloaderCommon.Actions
{
    public interface IPausable
    {
        void Pause();
        void Resume();
    }
}
