/*
 * Adds a write-only speed limit to transferred amount and speed reporting.
 */
namespace DownloaderCommon.Actions
{
    public interface IDownloadInfo: IProcessed
    {
        int SpeedLimit { set; }
    }
}
