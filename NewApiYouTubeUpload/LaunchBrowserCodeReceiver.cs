using System;
using Google.Apis.Auth.OAuth2;

namespace NewApiYouTubeUpload
{
    /// <summary>
    /// Receives the authorization code on the local server, opening the authorization page with the launch browser method.
    /// </summary>
    internal class LaunchBrowserCodeReceiver : LocalServerCodeReceiver
    {
        private readonly Action<string> _launchBrowserMethod;

        public LaunchBrowserCodeReceiver(Action<string> launchBrowserMethod)
        {
            _launchBrowserMethod = launchBrowserMethod;
        }

        protected override bool OpenBrowser(string url)
        {
            _launchBrowserMethod(url);
            return true;
        }
    }
}
