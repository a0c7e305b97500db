namespace IXDELIO.SDK.Controls
{
    /// <summary>
    /// Represents a result from a <see cref="LoginDialog"/>.
    /// </summary>
    public class LoginDialogResult : DialogResult
    {
        /// <summary>
        /// Used when the browser window is closed without receiving a code.
        /// </summary>
        internal LoginDialogResult(bool cancelled)
            : base(cancelled)
        {
        }

        /// <summary>
        /// Used after a completed sign-in, so Cancelled is false and the code is set.
        /// </summary>
        internal LoginDialogResult(string authorizationCode)
            : base(false)
        {
            AuthorizationCode = authorizationCode;
        }

        /// <summary>
        /// Gets the authorization code of the login attempt.
        /// </summary>
        public string AuthorizationCode { get; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return GetStringBuilder()
                .AppendProperty(nameof(AuthorizationCode), AuthorizationCode)
                .ToString();
        }
    }
}
