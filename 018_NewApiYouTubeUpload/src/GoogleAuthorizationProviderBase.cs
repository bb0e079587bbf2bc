using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using NewApiYouTubeUpload.Exceptions;

namespace NewApiYouTubeUpload
{
    /// <summary>
    /// The Google authorization provider base. It declare the sub-set permissions of Google services and the
    /// methods applied by time of authorization.
    /// </summary>
    public abstract class GoogleAuthorizationProviderBase: IGoogleAuthorizationProvider, IGoogleAuthorizationResetter
    {
        private UserCredential _userCredential;
        private readonly Action<string> _launchBrowserMethod;

        private const string _clientSecrets = @"{""installed"":{""client_id"":""YOUR_CLIENT_ID.apps.googleusercontent.com"",""auth_uri"":""https://accounts.google.com/o/oauth2/auth"",""token_uri"":""https://accounts.google.com/o/oauth2/token"",""auth_provider_x509_cert_url"":""https://www.googleapis.com/oauth2/v1/certs"",""client_secret"":""YOUR_CLIENT_SECRET"",""redirect_uris"":[""urn:ietf:wg:oauth:2.0:oob"",""http://localhost""]}}";

        /// <summary>
        /// Gets the scopes.
        /// </summary>
        public abstract string[] Scopes { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleAuthorizationProviderBase"/> class.
        /// </summary>
        /// <param name="launchBrowserMethod">The lunch browser method.</param>
        protected GoogleAuthorizationProviderBase(Action<string> launchBrowserMethod)
        {
            if (launchBrowserMethod == null)
            {
                throw new ArgumentNullException(nameof(launchBrowserMethod));
            }

            _launchBrowserMethod = launchBrowserMethod;
        }

        internal UserCredential GetUserCredential()
        {
            if (_userCredential != null)
            {
                return _userCredential;
            }

            return RetrieveUserCredential();
        }

        /// <summary>
        /// Tries to request authorization for scopes.
        /// </summary>
        public GoogleAuthorizationResult Authorize()
        {
            try
            {
                if (!CheckNetworkReachability())
                {
                    return GoogleAuthorizationResult.ConnectionError;
                }

                RetrieveUserCredential();
                return GoogleAuthorizationResult.Success;
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Any(exception =>
                        exception is TokenResponseException || exception is BrowserClosedException))
                {
                    return GoogleAuthorizationResult.DeclinedByUser;
                }

                return GoogleAuthorizationResult.UnknownError;
            }
        }
        
        /// <summary>
        /// Clear the existing authorization (if any) and if its possible revoke it.
        /// </summary>
        public void ResetAuthorization()
        {
            if (_userCredential != null)
            {
                
                try
                {
                    _userCredential.RevokeTokenAsync(CancellationToken.None).Wait();
                    _userCredential = null;
                }
                catch (AggregateException ex)
                {
                    if (ex.InnerExceptions.Any(inner => inner is TokenResponseException))
                    {
                        _userCredential = null;
                        return;
                    }

                    throw;
                }
            }
        }

        private static bool CheckNetworkReachability()
        {
            const int timeout = 120;
            const string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";

            Ping ping = new Ping();
            var options = new PingOptions();

            options.DontFragment = true;

            byte[] buffer = Encoding.ASCII.GetBytes(data);

            try
            {
                PingReply reply = ping.Send("youtube.com", timeout, buffer, options);
                return (reply != null && reply.Status == IPStatus.Success);
            }
            catch (PingException)
            {
                return false;
            }
        }

        public Stream GenerateStreamFromString(string s)
        {
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        private UserCredential RetrieveUserCredential()
        {
            using (Stream stream = GenerateStreamFromString(_clientSecrets))
            {
                GoogleWebAuthorizationBroker.LaunchBrowserMethod = _launchBrowserMethod;

                _userCredential =
                    GoogleWebAuthorizationBroker.AuthorizeAsync(GoogleClientSecrets.Load(stream).Secrets, Scopes,
                        "user",
                        CancellationToken.None, null).Result;
            }

            return _userCredential;
        }
    }
}
