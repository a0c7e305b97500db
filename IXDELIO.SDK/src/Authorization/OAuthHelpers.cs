/*
 * Implements the OAuth token client by posting form-encoded requests to the token endpoint of a
 * server whose address comes from SDKGlobals. Each public method checks its arguments, packs them
 * into a TokenConfiguration with the matching grant type, and hands it to GenerateToken or
 * GenerateTokenAsync. Those methods build the body through GetPostFromTokenConfiguration. That
 * method refreshes the server and redirect addresses, held in static fields shared by all
 * instances, then validates the configuration and encodes its fields. The JSON response is read
 * through an XML view, and its token fields are copied into an AuthorizationResult.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IXDELIO.SDK.Authorization
{
    internal sealed class OAuthHelpers : IOAUTHClient
    {
        #region Fields

        /// <summary>
        /// This field is static, so a value set by any instance is seen by all of them. It is
        /// stored without a trailing slash.
        /// </summary>
        private static string authorizationRedirectUrl = string.Empty;
        /// <summary>
        /// Filled at most once, on the first request that finds it empty while SDKGlobals.Data
        /// holds AuthorizationServerUrl. Later changes to that entry are not picked up.
        /// </summary>
        private static string authorizationServerUrl = string.Empty;

        #endregion

        #region Methods

        /// <summary>
        /// Empty strings are rejected just like nulls. Each is reported as an ArgumentNullException
        /// naming the first empty argument, in the order client id, secret, refresh token.
        /// </summary>
        public AuthorizationResult Authorize(string clientId, string clientSecret, string refreshToken)
        {
            if (string.IsNullOrEmpty(clientId))
            {
                throw new ArgumentNullException(nameof(clientId));
            }

            if (string.IsNullOrEmpty(clientSecret))
            {
                throw new ArgumentNullException(nameof(clientSecret));
            }

            if (string.IsNullOrEmpty(refreshToken))
            {
                throw new ArgumentNullException(nameof(refreshToken));
            }

            return GenerateToken(new TokenConfiguration
                                         {
                                             ClientId = clientId,
                                             ClientSecret = clientSecret,
                                             GrantType = GrantType.RefreshToken,
                                             RefreshToken = refreshToken
                                         });
        }

        /// <summary>
        /// The same checks apply here, in the order client id, secret, username, password. They run
        /// before TokenConfiguration.Validate, which checks the password first.
        /// </summary>
        public AuthorizationResult Authorize(string clientId, string clientSecret, string username, string password)
        {
            if (string.IsNullOrEmpty(clientId))
            {
                throw new ArgumentNullException(nameof(clientId));
            }

            if (string.IsNullOrEmpty(clientSecret))
            {
                throw new ArgumentNullException(nameof(clientSecret));
            }

            if (string.IsNullOrEmpty(username))
            {
                throw new ArgumentNullException(nameof(username));
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            return GenerateToken(new TokenConfiguration
                                         {
                                             ClientId = clientId,
                                             ClientSecret = clientSecret,
                                             GrantType = GrantType.Password,
                                             Password = password,
                                             Username = username
                                         });
        }

        /// <summary>
        /// Because this is an async method, argument exceptions surface through the returned task
        /// and not at the call itself.
        /// </summary>
        public async Task<AuthorizationResult> AuthorizeAsync(string clientId, string clientSecret, string refreshToken)
        {
            if (string.IsNullOrEmpty(clientId))
            {
                throw new ArgumentNullException(nameof(clientId));
            }

            if (string.IsNullOrEmpty(clientSecret))
            {
                throw new ArgumentNullException(nameof(clientSecret));
            }

            if (string.IsNullOrEmpty(refreshToken))
            {
                throw new ArgumentNullException(nameof(refreshToken));
            }

            return await GenerateTokenAsync(new TokenConfiguration
                                                    {
                                                        ClientId = clientId,
                                                        ClientSecret = clientSecret,
                                                        GrantType = GrantType.RefreshToken,
                                                        RefreshToken = refreshToken
                                                    })
                               .ConfigureAwait(false);
        }

        /// <summary>
        /// As in the other async overload, empty arguments fault the returned task rather than
        /// throwing at the call.
        /// </summary>
        public async Task<AuthorizationResult> AuthorizeAsync(string clientId, string clientSecret, string username, string password)
        {
            if (string.IsNullOrEmpty(clientId))
            {
                throw new ArgumentNullException(nameof(clientId));
            }

            if (string.IsNullOrEmpty(clientSecret))
            {
                throw new ArgumentNullException(nameof(clientSecret));
            }

            if (string.IsNullOrEmpty(username))
            {
                throw new ArgumentNullException(nameof(username));
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            return await GenerateTokenAsync(new TokenConfiguration
                                                    {
                                                        ClientId = clientId,
                                                        ClientSecret = clientSecret,
                                                        GrantType = GrantType.Password,
                                                        Password = password,
                                                        Username = username
                                                    })
                               .ConfigureAwait(false);
        }

        /// <summary>
        /// Client id and secret get the stricter IsNullOrWhiteSpace check. The code is left to
        /// TokenConfiguration.Validate, which rejects a null or empty code before any request is
        /// sent.
        /// </summary>
        public AuthorizationResult ExchangeAuthorizationCode(string clientId, string clientSecret, string code)
        {
            if (string.IsNullOrWhiteSpace(clientId))
            {
                throw new ArgumentNullException(nameof(clientId));
            }

            if (string.IsNullOrWhiteSpace(clientSecret))
            {
                throw new ArgumentNullException(nameof(clientSecret));
            }

            return GenerateToken(new TokenConfiguration
                                         {
                                             ClientId = clientId,
                                             ClientSecret = clientSecret,
                                             GrantType = GrantType.AuthorizationCode,
                                             Code = code
                                         });
        }

        /// <summary>
        /// Validation happens here, after FillUris and before any network call, so an invalid
        /// configuration never reaches the server.
        /// </summary>
        private static byte[] GetPostFromTokenConfiguration(TokenConfiguration configuration)
        {
            FillUris();

            configuration.Validate();

            // A refresh body looks like
            // grant_type=refresh_token&refresh_token=…&client_id=…&client_secret=…. Every value
            // goes through Uri.EscapeDataString, so characters such as '&', '=' and spaces cannot
            // break the form.
            string post = "grant_type=" + configuration.GrantTypeAsString;

            switch (configuration.GrantType)
            {
                case GrantType.AuthorizationCode:
                    // The redirect URI is sent only for the authorization-code grant. If none is
                    // configured it is sent as an empty value.
                    post += "&code=" + Uri.EscapeDataString(configuration.Code) + "&client_id=" + Uri.EscapeDataString(configuration.ClientId) + "&client_secret=" + Uri.EscapeDataString(configuration.ClientSecret) + "&redirect_uri=" +
                            Uri.EscapeDataString(authorizationRedirectUrl ?? string.Empty);
                    break;
                case GrantType.Password:
                    post += "&username=" + Uri.EscapeDataString(configuration.Username) + "&password=" + Uri.EscapeDataString(configuration.Password) + "&client_id=" + Uri.EscapeDataString(configuration.ClientId) + "&client_secret=" +
                            Uri.EscapeDataString(configuration.ClientSecret);
                    break;
                case GrantType.RefreshToken:
                    post += "&refresh_token=" + Uri.EscapeDataString(configuration.RefreshToken) + "&client_id=" + Uri.EscapeDataString(configuration.ClientId) + "&client_secret=" + Uri.EscapeDataString(configuration.ClientSecret);
                    break;
            }

            // After EscapeDataString the body holds only ASCII characters, so ASCII encoding loses
            // nothing.
            return new ASCIIEncoding().GetBytes(post);
        }

        private static void FillUris()
        {
            // The server address is stripped of one trailing slash because "/OAuth/Token" is
            // appended later. For example, "a/b/" becomes "a/b", while "a/b//" keeps one slash.
            if (string.IsNullOrEmpty(authorizationServerUrl) && SDKGlobals.Data != null)
            {
                if (SDKGlobals.Data.TryGetValue("AuthorizationServerUrl", out string uri))
                {
                    authorizationServerUrl = uri;
                    if (uri.EndsWith("/"))
                    {
                        authorizationServerUrl = uri.Substring(0, uri.Length - 1);
                    }
                }
            }

            // Unlike the server address, the redirect URL is read again on every request.
            if (!string.IsNullOrEmpty(SDKGlobals.AuthenticationRedirectUrl.ToString()))
            {
                authorizationRedirectUrl = SDKGlobals.AuthenticationRedirectUrl.ToString();
                if (authorizationRedirectUrl.EndsWith("/"))
                {
                    authorizationRedirectUrl = authorizationRedirectUrl.Substring(0, authorizationRedirectUrl.Length - 1);
                }
            }
        }

        private AuthorizationResult GenerateToken(TokenConfiguration tokenConfiguration)
        {
            if (tokenConfiguration == null)
            {
                throw new ArgumentNullException(nameof(tokenConfiguration));
            }

            byte[] content = GetPostFromTokenConfiguration(tokenConfiguration);

            // The endpoint is formed by plain concatenation of the server address and
            // "/OAuth/Token".
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(authorizationServerUrl + "/OAuth/Token");
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = content.Length;
            HttpWebResponse response;

            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(content, 0, content.Length);
                // The response is requested after the body is written. HttpWebRequest.GetResponse
                // throws WebException for error status codes, so only successful responses reach
                // the parsing below.
                response = (HttpWebResponse) request.GetResponse();
            }

            using (Stream stream = response.GetResponseStream())
            {
                // JsonReaderWriterFactory presents the JSON as XML elements named after the JSON
                // keys, so the XPath "//name" finds each field at any depth.
                using (XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(stream, new XmlDictionaryReaderQuotas()))
                {
                    XElement xElement = XElement.Load(reader);
                    XElement accessTokenElement = xElement.XPathSelectElement("//access_token");
                    XElement expiresInElement = xElement.XPathSelectElement("//expires_in");
                    XElement refreshTokenElement = xElement.XPathSelectElement("//refresh_token");
                    XElement tokenTypeElement = xElement.XPathSelectElement("//token_type");

                    // Missing fields become null, and a missing expires_in becomes 0. An
                    // expires_in that is not an integer makes long.Parse throw. Retrieved is the
                    // UTC time at which the response was parsed.
                    return new AuthorizationResult
                           {
                               AccessToken = accessTokenElement?.Value,
                               ExpiresIn = expiresInElement == null ? 0 : long.Parse(expiresInElement.Value),
                               RefreshToken = refreshTokenElement?.Value,
                               Retrieved = DateTime.UtcNow,
                               TokenType = tokenTypeElement?.Value
                           };
                }
            }
        }

        /// <summary>
        /// Follows the same steps as GenerateToken but awaits the request stream and the response.
        /// ConfigureAwait(false) lets the continuations run without the caller's synchronization
        /// context.
        /// </summary>
        private async Task<AuthorizationResult> GenerateTokenAsync(TokenConfiguration tokenConfiguration)
        {
            if (tokenConfiguration == null)
            {
                throw new ArgumentNullException(nameof(tokenConfiguration));
            }

            byte[] content = GetPostFromTokenConfiguration(tokenConfiguration);

            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(authorizationServerUrl + "/OAuth/Token");
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = content.Length;
            HttpWebResponse response;

            using (Stream stream = await request.GetRequestStreamAsync()
                                                .ConfigureAwait(false))
            {
                stream.Write(content, 0, content.Length);
                response = (HttpWebResponse) await request.GetResponseAsync()
                                                          .ConfigureAwait(false);
            }

            using (Stream stream = response.GetResponseStream())
            {
                using (XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(stream, new XmlDictionaryReaderQuotas()))
                {
                    XElement xElement = XElement.Load(reader);
                    XElement accessTokenElement = xElement.XPathSelectElement("//access_token");
                    XElement expiresInElement = xElement.XPathSelectElement("//expires_in");
                    XElement refreshTokenElement = xElement.XPathSelectElement("//refresh_token");
                    XElement tokenTypeElement = xElement.XPathSelectElement("//token_type");

                    return new AuthorizationResult
                           {
                               AccessToken = accessTokenElement?.Value,
                               ExpiresIn = expiresInElement == null ? 0 : long.Parse(expiresInElement.Value),
                               RefreshToken = refreshTokenElement?.Value,
                               Retrieved = DateTime.UtcNow,
                               TokenType = tokenTypeElement?.Value
                           };
                }
            }
        }

        #endregion
    }
}
