/*
 * Error holding a numeric code, plus a method mapping it to a message category.
 */
namespace DownloaderCommon.Errors
{
    public interface IError
    {
        uint Error { get; set; }

        ErrorMessageCategory GetMessageCategory();
    }
}
