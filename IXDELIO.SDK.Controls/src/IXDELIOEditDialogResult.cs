using IXDELIO.Models;

namespace IXDELIO.SDK.Controls
{
    /// <summary>
    /// Represents a result from a <see cref="IXDELIOEditDialog"/>.
    /// </summary>
    public class IXDELIOEditDialogResult : DialogResult
    {
        /// <summary>
        /// Used when there is no token, the upload reports an error, or the window is closed.
        /// </summary>
        internal IXDELIOEditDialogResult(bool cancelled)
            : base(cancelled)
        {
        }

        internal IXDELIOEditDialogResult(CADFilterResult cadFilterResult)
            : base(false)
        {
            CADFilterResult = cadFilterResult;
        }

        /// <summary>
        /// Gets the edited CADFilterResult of the edit request.
        /// </summary>
        public CADFilterResult CADFilterResult { get; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return GetStringBuilder()
                .AppendProperty(nameof(CADFilterResult), CADFilterResult)
                .ToString();
        }
    }
}
