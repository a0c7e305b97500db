using Galritra.Logging;

namespace IXDELIO.SDK
{
    /// <summary>
    /// Settings of the IXDELIO client: the client credentials for the sign-in and the service
    /// addresses. The host fills them from its settings; the addresses default to the content
    /// service on this machine.
    /// </summary>
    public class IXDELIOClientOptions
    {
        public const string DefaultServiceUrl = "http://127.0.0.1:5080";

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        /// <summary>
        /// Base address of the content routes (info, metadata, content).
        /// </summary>
        public string ContentServiceUrl { get; set; } = DefaultServiceUrl + "/api";

        /// <summary>
        /// Base address of the product data routes (ETIM structure, products, filters, standards).
        /// </summary>
        public string DataServiceUrl { get; set; } = DefaultServiceUrl + "/api";

        /// <summary>
        /// Base address of the validation routes.
        /// </summary>
        public string ValidationFunctionUrl { get; set; } = DefaultServiceUrl + "/api";

        /// <summary>
        /// The redirect address registered for the sign-in; the authorization code arrives there.
        /// </summary>
        public string AuthenticationRedirectUrl { get; set; } = DefaultServiceUrl + "/signin-callback";

        /// <summary>
        /// Sign-in server address; when empty, the address the content service reports is used.
        /// </summary>
        public string AuthorizationServerUrl { get; set; }

        /// <summary>
        /// Search page address; when empty, the address the content service reports is used.
        /// </summary>
        public string SearchUrl { get; set; }

        /// <summary>
        /// Optional account for a sign-in without dialog (password grant).
        /// </summary>
        public string Username { get; set; }

        public string Password { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(ClientId), ClientId)
                .AppendProperty(nameof(ContentServiceUrl), ContentServiceUrl)
                .AppendProperty(nameof(DataServiceUrl), DataServiceUrl)
                .AppendProperty(nameof(ValidationFunctionUrl), ValidationFunctionUrl)
                .AppendProperty(nameof(AuthenticationRedirectUrl), AuthenticationRedirectUrl)
                .AppendProperty(nameof(AuthorizationServerUrl), AuthorizationServerUrl)
                .AppendProperty(nameof(SearchUrl), SearchUrl)
                .AppendProperty(nameof(Username), Username)
                .ToString();
        }
    }
}
