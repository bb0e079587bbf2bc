/*
 * Produces a random path inside the temporary folder for media files.
 */
namespace DownloaderCommon
{
    public interface IMediaPathCreator
    {
        string CreateRandomPathInTempFolder();
    }
}
