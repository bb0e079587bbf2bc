/*
 * Builds a random file path inside a named subfolder of the user's temp folder. It only builds the
 * string and creates nothing on disk.
 */
using System.IO;

namespace DownloaderCommon {
    public class MediaPathCreator : IMediaPathCreator {
        private readonly string _tempFolderName;

        public MediaPathCreator(string tempFolderName) {
            _tempFolderName = tempFolderName;
        }

        public string CreateRandomPathInTempFolder() {
            return Path.Combine(Path.GetTempPath(), _tempFolderName, Path.GetRandomFileName());
        }
    }
}
