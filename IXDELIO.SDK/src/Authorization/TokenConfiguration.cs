/*
 * Holds the inputs of one token request. OAuthHelpers fills it, calls Validate, and then reads
 * GrantTypeAsString and the credential fields to build the form body.
 */
using System;
using Galritra.Logging;

namespace IXDELIO.SDK.Authorization
{
    internal class TokenConfiguration
    {
        #region Properties

        /// <summary>
        /// ClientId, ClientSecret, Code and GrantType have internal setters, while Password,
        /// RefreshToken and Username can be set publicly.
        /// </summary>
        public string ClientId { get; internal set; }

        public string ClientSecret { get; internal set; }

        public string Code { get; internal set; }

        public GrantType GrantType { get; internal set; }

        /// <summary>
        /// Maps each grant to its OAuth wire name. Any other value, including the default 0, maps
        /// to "password".
        /// </summary>
        public string GrantTypeAsString
        {
            get
            {
                switch (GrantType)
                {
                    case GrantType.AuthorizationCode:
                        return "authorization_code";
                    case GrantType.Password:
                        return "password";
                    case GrantType.RefreshToken:
                        return "refresh_token";
                    default:
                        return "password";
                }
            }
            private set
            {
                switch (value)
                {
                    case "authorization_code":
                        GrantType = GrantType.AuthorizationCode;
                        break;
                    case "password":
                        GrantType = GrantType.Password;
                        break;
                    case "refresh_token":
                        GrantType = GrantType.RefreshToken;
                        break;
                    default:
                        throw new ArgumentException("Invalid grant type provided.");
                }
            }
        }

        public string Password { get; set; }

        public string RefreshToken { get; set; }

        public string Username { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Checks only the fields the grant needs, in a fixed order, so the exception names the
        /// first missing one. For example, with the password grant and both password and client id
        /// empty, it reports Password. The authorization-code case checks only Code, and a
        /// GrantType outside the three members passes unchecked.
        /// </summary>
        public void Validate()
        {
            switch (GrantType)
            {
                case GrantType.AuthorizationCode:
                    if (string.IsNullOrEmpty(Code))
                    {
                        throw new ArgumentNullException(nameof(Code));
                    }

                    break;
                case GrantType.Password:
                    if (string.IsNullOrEmpty(Password))
                    {
                        throw new ArgumentNullException(nameof(Password));
                    }

                    if (string.IsNullOrEmpty(ClientId))
                    {
                        throw new ArgumentNullException(nameof(ClientId));
                    }

                    if (string.IsNullOrEmpty(ClientSecret))
                    {
                        throw new ArgumentNullException(nameof(ClientSecret));
                    }

                    if (string.IsNullOrEmpty(Username))
                    {
                        throw new ArgumentNullException(nameof(Username));
                    }

                    break;
                case GrantType.RefreshToken:
                    if (string.IsNullOrEmpty(RefreshToken))
                    {
                        throw new ArgumentNullException(nameof(RefreshToken));
                    }

                    if (string.IsNullOrEmpty(ClientId))
                    {
                        throw new ArgumentNullException(nameof(ClientId));
                    }

                    if (string.IsNullOrEmpty(ClientSecret))
                    {
                        throw new ArgumentNullException(nameof(ClientSecret));
                    }

                    break;
            }
        }

        /// <summary>
        /// Shows the client id, username and grant type. The secret, code, password and refresh
        /// token always appear as "***", whatever their values.
        /// </summary>
        public override string ToString()
        {
            return new ObjectStringBuilder().AppendProperty("ClientId",
                                                            ClientId)
                                            .AppendProperty("ClientSecret",
                                                            "***")
                                            .AppendProperty("Code",
                                                            "***")
                                            .AppendProperty("GrantType",
                                                            GrantType)
                                            .AppendProperty("GrantTypeAsString",
                                                            GrantTypeAsString)
                                            .AppendProperty("Password",
                                                            "***")
                                            .AppendProperty("RefreshToken",
                                                            "***")
                                            .AppendProperty("Username",
                                                            Username)
                                            .ToString();
        }

        #endregion
    }
}
