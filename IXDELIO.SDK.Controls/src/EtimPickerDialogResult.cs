using IXDELIO.Models;

namespace IXDELIO.SDK.Controls
{
    /// <summary>
    /// Represents a result from a <see cref="EtimPickerDialog" />.
    /// </summary>
    public class EtimPickerDialogResult : DialogResult
    {
        /// <summary>
        /// Used when the picker is cancelled, so the filter result stays null.
        /// </summary>
        internal EtimPickerDialogResult(bool cancelled)
            : base(cancelled)
        {
        }

        internal EtimPickerDialogResult(CADFilterResult cadFilterResult)
            : base(false)
        {
            CADFilterResult = cadFilterResult;
        }

        /// <summary>
        /// Gets the edited CADFilterResult of the edit request.
        /// </summary>
        public CADFilterResult CADFilterResult { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            return GetStringBuilder()
                .AppendProperty(nameof(CADFilterResult), CADFilterResult)
                .ToString();
        }
    }
}
