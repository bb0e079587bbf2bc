/*
 * Looks up an existing downloader by video URL; DownloadAction treats null as none.
 */
using MyDownloader.Core;

namespace DownloaderCommon
{
    public interface IPersistentDownloaders
    {
        IDownloader GetDownloader(string videoUrl);
    }
}
