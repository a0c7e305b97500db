/*
 * Holds one token response: access and refresh tokens, token type, lifetime in seconds and the UTC
 * retrieval time, settable only inside the assembly.
 */
using System;

namespace IXDELIO.SDK.Authorization
{
    public class AuthorizationResult
    {
        public string AccessToken { get; internal set; }

        /// <summary>
        /// Recomputed on each read: Retrieved 10:00 UTC with ExpiresIn 3600 reads as expired from
        /// 11:00 on.
        /// </summary>
        public bool Expired => Retrieved.AddSeconds(ExpiresIn) <= DateTime.UtcNow;

        public long ExpiresIn { get; internal set; }

        public string RefreshToken { get; internal set; }

        public DateTime Retrieved { get; internal set; }

        public string TokenType { get; internal set; }

        public override string ToString()
        {
            // Tokens that are present print as "***", so the text can be logged.
            return new Galritra.Logging.ObjectStringBuilder()
                .AppendProperty(nameof(AccessToken), AccessToken == null ? null : "***")
                .AppendProperty(nameof(Expired), Expired)
                .AppendProperty(nameof(ExpiresIn), ExpiresIn)
                .AppendProperty(nameof(RefreshToken), RefreshToken == null ? null : "***")
                .AppendProperty(nameof(Retrieved), Retrieved)
                .AppendProperty(nameof(TokenType), TokenType)
                .ToString();
        }
    }
}
