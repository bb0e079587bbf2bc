/*
 * Starts a run described by a format string and its argument values.
 */
namespace DownloaderCommon
{
    public interface IFfmpegHelper
    {
        void Start(string format, params object[] arguments);

    }
}
