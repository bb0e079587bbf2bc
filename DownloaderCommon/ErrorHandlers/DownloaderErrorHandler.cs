/*
 * Turns a numeric error code into a DownloadError value. The code is first tested against the
 * connection-error namespace bits, then against the downloader-error namespace bits, and is
 * matched in whichever branch applies. Codes with neither namespace bit give Undefined, while
 * codes in a namespace that match no listed value give Unknown.
 */
using AlvaLin;
using DownloaderCommon.Errors;

namespace DownloaderCommon.ErrorHandlers
{
    public class DownloaderErrorHandler : IErrorHandler
    {
        public IError ParseError(uint error)
        {
            var resultError = DownloadError.Undefined;
            // Connection errors are checked first, so a code sharing bits with both namespace
            // masks is parsed as a connection error.
            if ((error & ConnectionError.Namespace) != 0)
            {
                resultError = ParseConnectionError(error);
            }
            else if ((error & DownloaderError.Namespace) != 0)
            {
                resultError = ParseDownloaderError(error);
            }
            return resultError;
        }

        private static DownloadError ParseDownloaderError(uint error)
        {
            DownloadError resultError;
            // The switch compares the whole code, with its namespace bits still in it, against the
            // listed values; any other value gives Unknown.
            switch (error)
            {
                case 19:
                case 21:
                    resultError = DownloadError.CreateFile;
                    break;
                case 18:
                    resultError = DownloadError.ReadFromDownloadStream;
                    break;
                case 17:
                    resultError = DownloadError.WriteToFile;
                    break;
                case 22:
                    resultError = DownloadError.CancelExceed;
                    break;
                default:
                    resultError = DownloadError.Unknown;
                    break;
            }
            return resultError;
        }

        private static DownloadError ParseConnectionError(uint connectionError)
        {
            DownloadError resultError;
            switch (connectionError)
            {
                case 129: // HTTP_CONNECTION_ERROR
                case 132: // HTTP_GET_ERROR
                case 133: // HTTP_BAD_RESPONSE_CODE
                case 136: // HTTP_CANNOT_CREATE_REQUEST
                case 137: // HTTP_CANNOT_GET_FILE_LENGTH
                case 138: // HTTP_CANNOT_GET_RESOLVED_URL
                case 139: // HTTP_UNKNOWN_ERROR
                case 140: // HTTP_ERROR
                    // Eight different HTTP failure codes collapse into the one DownloadProcess
                    // error.
                    resultError = DownloadError.DownloadProcess;
                    break;
                case 134: // HTTP_NO_DATA
                    resultError = DownloadError.DataMissing;
                    break;
                case 131: // HTTP_CANNOT_OPEN
                    resultError = DownloadError.OpenConnection;
                    break;
                default:
                    resultError = DownloadError.Unknown;
                    break;
            }
            return resultError;
        }
    }
}
