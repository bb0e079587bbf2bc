/*
 * Translates a numeric downloader error code into an IError for reporting.
 */
using DownloaderCommon.Errors;

namespace DownloaderCommon.ErrorHandlers
{
    public interface IErrorHandler
    {
        IError ParseError(uint error);
    }
}
