namespace IXDELIO.Revit.Addin.Models
{
    /// <summary>
    /// Represents the possible delimiters between the individual components of a
    /// type name.
    /// </summary>
    internal enum TypenameDelimiterType
    {
        /// <summary>
        /// No delimiter.
        /// </summary>
        None,
        /// <summary>
        /// Dash.
        /// </summary>
        Dash,
        /// <summary>
        /// Underscore.
        /// </summary>
        Underscore,
        /// <summary>
        /// Space.
        /// </summary>
        Space,
        /// <summary>
        /// Space Dash Space.
        /// </summary>
        SpaceDashSpace
    }
}
