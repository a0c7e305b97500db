/*
 * Holds an access token, its expiry time and a refresh token as one immutable value. Equality
 * compares all three fields by value, and ToString lists each field by name.
 */
using System;
using Galritra.Logging;

namespace IXDELIO.SDK.Authorization
{
    public struct AuthorizationTokens : IEquatable<AuthorizationTokens>
    {
        /// <summary>
        /// Sentinel with empty strings and DateTime.MinValue. default(AuthorizationTokens) has null
        /// strings instead, so it does not compare equal to Empty.
        /// </summary>
        public static readonly AuthorizationTokens Empty = new AuthorizationTokens(string.Empty, DateTime.MinValue, string.Empty);

        public AuthorizationTokens(string accessToken, DateTime accessTokenExpirationDate, string refreshToken)
        {
            AccessToken = accessToken;
            AccessTokenExpirationDate = accessTokenExpirationDate;
            RefreshToken = refreshToken;
        }

        /// <summary>
        /// Access-token-only form. Expiry and refresh token get the same values as Empty, so new
        /// AuthorizationTokens(string.Empty) == Empty.
        /// </summary>
        public AuthorizationTokens(string accessToken)
        {
            AccessToken = accessToken;
            AccessTokenExpirationDate = DateTime.MinValue;
            RefreshToken = string.Empty;
        }

        public string AccessToken { get; }
        
        public DateTime AccessTokenExpirationDate { get; }
        
        public string RefreshToken { get; }

        public static bool operator ==(AuthorizationTokens left, AuthorizationTokens right) => left.Equals(right);

        public static bool operator !=(AuthorizationTokens left, AuthorizationTokens right) => !(left == right);

        public override bool Equals(object obj) => obj is AuthorizationTokens other && Equals(other);

        public bool Equals(AuthorizationTokens other) =>
            other.AccessToken == AccessToken &&
            other.AccessTokenExpirationDate == AccessTokenExpirationDate &&
            other.RefreshToken == RefreshToken;

        /// <summary>
        /// Only the two tokens are hashed. Values that are equal under Equals share both tokens, so
        /// their hashes still match even though the expiry is left out. Null tokens count as 0.
        /// </summary>
        public override int GetHashCode() => (AccessToken?.GetHashCode() ?? 0) ^ ((RefreshToken?.GetHashCode() ?? 0) * 37);

        public override string ToString() =>
            new ObjectStringBuilder()
                .AppendProperty(nameof(AccessToken), AccessToken)
                .AppendProperty(nameof(AccessTokenExpirationDate), AccessTokenExpirationDate)
                .AppendProperty(nameof(RefreshToken), RefreshToken)
                .ToString();
    }
}
