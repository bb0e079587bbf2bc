/*
 * Deletes a file by name; DownloadAction removes a stopped download's output with it.
 */
namespace DownloaderCommon
{
    public interface IFileOperations
    {
        void RemoveFile(string filename);
    }
}
