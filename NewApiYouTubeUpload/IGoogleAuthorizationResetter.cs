/*
 * Contract for discarding a stored or cached authorization.
 */
namespace NewApiYouTubeUpload
{
    public interface IGoogleAuthorizationResetter
    {
        void ResetAuthorization();
    }
}
