// Stand-in sign-in of the IXDELIO web service: OAuth authorization code, password and refresh
// grants. It issues random codes and tokens, keeps them in memory and accepts only its own. The
// authorize page signs the caller in at once (there is no login form); the password grant checks
// the users in accounts.json of the data folder.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace ContentServer
{
    internal sealed class SignIn
    {
        private static readonly TimeSpan AccessTokenLifetime = TimeSpan.FromHours(1);
        private static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(5);

        private readonly ConcurrentDictionary<string, Grant> codes = new ConcurrentDictionary<string, Grant>();
        private readonly ConcurrentDictionary<string, Grant> accessTokens = new ConcurrentDictionary<string, Grant>();
        private readonly ConcurrentDictionary<string, Grant> refreshTokens = new ConcurrentDictionary<string, Grant>();
        private readonly Dictionary<string, string> users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void LoadAccounts(string file)
        {
            if (!File.Exists(file))
            {
                return;
            }

            foreach (var user in Json.Parse(File.ReadAllText(file))?["Users"]?.AsArray() ?? new JsonArray())
            {
                users[Json.Text(user, "Username")] = Json.Text(user, "Password");
            }
        }

        /// <summary>
        /// The user the access token was issued to, or null for a token this server did not issue
        /// or that has expired.
        /// </summary>
        public string UserOf(string accessToken)
        {
            if (accessToken != null && accessTokens.TryGetValue(accessToken, out var grant))
            {
                if (grant.Expires > DateTime.UtcNow)
                {
                    return grant.User;
                }

                accessTokens.TryRemove(accessToken, out _);
            }

            return null;
        }

        public IResult Authorize(HttpRequest request)
        {
            var clientId = request.Query["client_id"].ToString();
            var redirectUri = request.Query["redirect_uri"].ToString();
            if (request.Query["response_type"] != "code" || string.IsNullOrEmpty(clientId) ||
                !Uri.TryCreate(redirectUri, UriKind.Absolute, out _))
            {
                return Html.Page("Sign-in refused", "<p>The sign-in request needs response_type=code, a client_id and an absolute redirect_uri.</p>", 400);
            }

            var code = NewSecret();
            // Every code is bound to the fixed user name "user", whoever calls. An OAuth
            // authorization server, unlike this stub, binds the code to the resource owner who
            // signed in. So every token from this grant resolves to "user" in UserOf.
            codes[code] = new Grant("user", clientId, redirectUri.TrimEnd('/'), DateTime.UtcNow + CodeLifetime);
            var separator = redirectUri.Contains('?') ? "&" : "?";
            return Results.Redirect(redirectUri + separator + "code=" + Uri.EscapeDataString(code));
        }

        public IResult Token(IFormCollection form)
        {
            var clientId = form["client_id"].ToString();
            // This checks only that client_id and client_secret are present, so any non-empty
            // secret passes. An OAuth token endpoint, unlike this stub, authenticates the client
            // by comparing the secret with the one registered for that client_id.
            if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(form["client_secret"]))
            {
                return Refuse("invalid_client");
            }

            Grant grant;
            switch (form["grant_type"].ToString())
            {
                case "authorization_code":
                    if (!codes.TryRemove(form["code"].ToString(), out grant) || grant.Expires < DateTime.UtcNow || grant.ClientId != clientId ||
                        grant.RedirectUri != form["redirect_uri"].ToString().TrimEnd('/'))
                    {
                        return Refuse("invalid_grant");
                    }

                    break;
                case "password":
                    var username = form["username"].ToString();
                    if (!users.TryGetValue(username, out var password) || password != form["password"].ToString())
                    {
                        return Refuse("invalid_grant");
                    }

                    grant = new Grant(username, clientId, null, DateTime.MaxValue);
                    break;
                case "refresh_token":
                    if (!refreshTokens.TryRemove(form["refresh_token"].ToString(), out grant) || grant.ClientId != clientId)
                    {
                        return Refuse("invalid_grant");
                    }

                    break;
                default:
                    return Refuse("unsupported_grant_type");
            }

            var accessToken = NewSecret();
            var refreshToken = NewSecret();
            accessTokens[accessToken] = grant with { Expires = DateTime.UtcNow + AccessTokenLifetime };
            refreshTokens[refreshToken] = grant with { Expires = DateTime.MaxValue };
            return Json.Ok(new JsonObject
            {
                ["access_token"] = accessToken,
                ["expires_in"] = (long)AccessTokenLifetime.TotalSeconds,
                ["refresh_token"] = refreshToken,
                ["token_type"] = "Bearer"
            });
        }

        private static IResult Refuse(string error) =>
            Results.Text(new JsonObject { ["error"] = error }.ToJsonString(), "application/json", statusCode: 400);

        private static string NewSecret() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

        private sealed record Grant(string User, string ClientId, string RedirectUri, DateTime Expires);
    }
}
