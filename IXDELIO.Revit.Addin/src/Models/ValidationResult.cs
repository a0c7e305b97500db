namespace IXDELIO.Revit.Addin.Models
{
    /// <summary>
    /// Represents the possible results of a validation.
    /// </summary>
    internal enum ValidationResult
    {
        /// <summary>
        /// The validation could not complete because the connection failed, as opposed to a refusal
        /// returned by a check that did run.
        /// </summary>
        ConnectionFailed,
        /// <summary>
        /// The validation failed because of an error.
        /// </summary>
        Failed,
        /// <summary>
        /// The validation failed because the license is not active. Active licenses are those for which validations
        /// have been requested in the allowed interval.
        /// </summary>
        NoActiveLicense,
        /// <summary>
        /// The validation failed because the license code parameter was empty.
        /// </summary>
        NoLicenseCodeProvided,
        /// <summary>
        /// The license validation was successful.
        /// </summary>
        Validated
    }
}
