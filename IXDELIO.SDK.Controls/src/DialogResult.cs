using Galritra.Logging;

namespace IXDELIO.SDK.Controls
{
    /// <summary>
    /// A base class for various results of dialogs provided in this package.
    /// </summary>
    public abstract class DialogResult
    {
        internal DialogResult(bool cancelled = false)
        {
            Cancelled = cancelled;
        }

        /// <summary>
        /// Gets a value indicating whether the performed action is cancelled by the user.
        /// </summary>
        public bool Cancelled { get; }
        
        /// <inheritdoc />
        public override string ToString()
        {
            return GetStringBuilder().ToString();
        }

        /// <summary>
        /// Gets the string builder containing all default information.
        /// </summary>
        protected internal ObjectStringBuilder GetStringBuilder()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(Cancelled), Cancelled);
        }
    }
}
