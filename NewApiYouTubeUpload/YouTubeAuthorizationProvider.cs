using System;
using Google.Apis.YouTube.v3;

namespace NewApiYouTubeUpload
{
    /// <summary>
    /// Authorization provider that asks only for the YouTube upload scope; the base class rejects a
    /// null launch-browser action.
    /// </summary>
    public class YouTubeAuthorizationProvider: GoogleAuthorizationProviderBase
    {
        private readonly string[] _scopes = { YouTubeService.Scope.YoutubeUpload };

        public override string[] Scopes => _scopes;

        public YouTubeAuthorizationProvider(Action<string> launchBrowserMethod) : base(launchBrowserMethod)
        {
        }
    }
}
