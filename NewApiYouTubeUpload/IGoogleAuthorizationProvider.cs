/*
 * Contract for requesting authorization and reporting a GoogleAuthorizationResult.
 */
namespace NewApiYouTubeUpload
{
    public interface IGoogleAuthorizationProvider
    {
        GoogleAuthorizationResult Authorize();
    }
}
