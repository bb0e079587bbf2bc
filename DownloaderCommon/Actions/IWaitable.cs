/*
 * Wait moves a task to waiting; in DownloadAction, Continue returns 1 when active, else 0.
 */
namespace DownloaderCommon.Actions
{
    public interface IWaitable
    {
        void Wait();

        int Continue(int count);
    }
}
