/*
 * Authorization outcomes; UploadingError and DeclinedByUser continue from 105 as 106 and 107.
 */
namespace NewApiYouTubeUpload
{
    public enum GoogleAuthorizationResult
    {
        Success,
        UnknownError = 101,
        ConnectionError = 105,
        UploadingError,
        DeclinedByUser
    }
}
