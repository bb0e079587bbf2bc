/*
 * Gets and keeps an OAuth user credential for the scopes a subclass supplies, and can revoke or
 * forget it. Authorize first pings ReachabilityHost, then builds an authorization flow whose
 * sign-in, token and revoke addresses all come from ClientSecretsJson, and runs the web broker
 * with a code receiver that opens the sign-in page through the caller's launch-browser action. The
 * credential is held in _userCredential, which Authorize, GetUserCredential and ResetAuthorization
 * all read or replace. The broker call blocks, so its failures arrive as AggregateException and
 * are mapped onto GoogleAuthorizationResult values.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Util.Store;
using NewApiYouTubeUpload.Exceptions;
using Newtonsoft.Json.Linq;

namespace NewApiYouTubeUpload
{
    /// <summary>
    /// The Google authorization provider base. It declare the sub-set permissions of Google services and the
    /// methods applied by time of authorization.
    /// </summary>
    public abstract class GoogleAuthorizationProviderBase: IGoogleAuthorizationProvider, IGoogleAuthorizationResetter
    {
        /// <summary>
        /// Null until a sign-in succeeds, and null again after a reset; GetUserCredential signs in
        /// anew whenever it is null.
        /// </summary>
        private UserCredential _userCredential;
        private readonly Action<string> _launchBrowserMethod;

        private const string _clientSecrets = @"{""installed"":{""client_id"":""YOUR_CLIENT_ID.apps.googleusercontent.com"",""auth_uri"":""https://accounts.google.com/o/oauth2/auth"",""token_uri"":""https://accounts.google.com/o/oauth2/token"",""auth_provider_x509_cert_url"":""https://www.googleapis.com/oauth2/v1/certs"",""client_secret"":""YOUR_CLIENT_SECRET"",""redirect_uris"":[""urn:ietf:wg:oauth:2.0:oob"",""http://localhost""]}}";

        /// <summary>
        /// The client secrets; their auth_uri and token_uri (and the revoke address beside it) are the sign-in server.
        /// </summary>
        public static string ClientSecretsJson { get; set; } = _clientSecrets;

        /// <summary>
        /// The host pinged to check the network.
        /// </summary>
        public static string ReachabilityHost { get; set; } = "youtube.com";

        /// <summary>
        /// Gets the scopes.
        /// </summary>
        public abstract string[] Scopes { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleAuthorizationProviderBase"/> class.
        /// </summary>
        /// <param name="launchBrowserMethod">The launch browser method.</param>
        protected GoogleAuthorizationProviderBase(Action<string> launchBrowserMethod)
        {
            if (launchBrowserMethod == null)
            {
                throw new ArgumentNullException(nameof(launchBrowserMethod));
            }

            _launchBrowserMethod = launchBrowserMethod;
        }

        /// <summary>
        /// Returns the cached credential without any network check, so an Upload after an earlier
        /// Authorize opens no browser; otherwise it signs in here and blocks until the broker
        /// finishes.
        /// </summary>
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
                // When the ping fails, the result is ConnectionError and no sign-in is tried.
                if (!CheckNetworkReachability())
                {
                    return GoogleAuthorizationResult.ConnectionError;
                }

                // The returned credential is not needed here because RetrieveUserCredential also
                // stores it in _userCredential.
                RetrieveUserCredential();
                return GoogleAuthorizationResult.Success;
            }
            catch (AggregateException ex)
            {
                // A refused consent or token exchange (TokenResponseException) and a closed
                // browser both count as the user declining; any other inner failure is
                // UnknownError. Exceptions that are not AggregateException are not caught and
                // reach the caller.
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
                    // Blocks until the revoke request finishes; the field is cleared only after
                    // that succeeds.
                    _userCredential.RevokeTokenAsync(CancellationToken.None).Wait();
                    _userCredential = null;
                }
                catch (AggregateException ex)
                {
                    // A TokenResponseException from the revoke still drops the cached credential,
                    // so the next use signs in again.
                    if (ex.InnerExceptions.Any(inner => inner is TokenResponseException))
                    {
                        _userCredential = null;
                        return;
                    }

                    // Any other failure propagates with _userCredential left in place.
                    throw;
                }
            }
            else
            {
                // No credential was read yet, so the token that the broker stored is forgotten.
                new FileDataStore(GoogleWebAuthorizationBroker.Folder).DeleteAsync<TokenResponse>("user").Wait();
            }
        }

        private static bool CheckNetworkReachability()
        {
            // Waits up to 5 seconds for a reply, with a 32-byte payload sent unfragmented.
            const int timeout = 5000;
            const string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";

            Ping ping = new Ping();
            var options = new PingOptions();

            options.DontFragment = true;

            byte[] buffer = Encoding.ASCII.GetBytes(data);

            try
            {
                // A send that throws either exception below counts as unreachable, as does any
                // reply status other than Success.
                PingReply reply = ping.Send(ReachabilityHost, timeout, buffer, options);
                return (reply != null && reply.Status == IPStatus.Success);
            }
            catch (PingException)
            {
                return false;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the string with StreamWriter's default UTF-8 and rewinds to position 0 so a
        /// reader starts at the first byte; the writer is not disposed, because that would also
        /// close the returned stream.
        /// </summary>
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
            using (Stream stream = GenerateStreamFromString(ClientSecretsJson))
            {
                // Reads the addresses from the "installed" object of the same JSON the stream
                // holds.
                var installed = JObject.Parse(ClientSecretsJson)["installed"];
                var tokenUri = (string)installed["token_uri"];
                // The revoke address is resolved relative to token_uri, so it replaces the last
                // path segment: a token_uri ending in /o/oauth2/token gives /o/oauth2/revoke on
                // the same host.
                var initializer = new FlowInitializer((string)installed["auth_uri"], tokenUri,
                    new Uri(new Uri(tokenUri), "revoke").ToString())
                {
                    // Client id and secret are loaded from the stream, which must still be at
                    // position 0.
                    ClientSecrets = GoogleClientSecrets.Load(stream).Secrets
                };

                // The user key "user" is the one ResetAuthorization deletes. Passing null for the
                // data store leaves the broker to use its default store in
                // GoogleWebAuthorizationBroker.Folder, which ResetAuthorization also opens.
                // .Result blocks and wraps failures in AggregateException.
                _userCredential =
                    GoogleWebAuthorizationBroker.AuthorizeAsync(initializer, Scopes,
                        "user",
                        CancellationToken.None, null, new LaunchBrowserCodeReceiver(_launchBrowserMethod)).Result;
            }

            return _userCredential;
        }

        /// <summary>
        /// Hands the three addresses read from ClientSecretsJson to the base initializer.
        /// </summary>
        private class FlowInitializer : GoogleAuthorizationCodeFlow.Initializer
        {
            public FlowInitializer(string authorizationServerUrl, string tokenServerUrl, string revokeTokenUrl)
                : base(authorizationServerUrl, tokenServerUrl, revokeTokenUrl)
            {
            }
        }
    }
}
