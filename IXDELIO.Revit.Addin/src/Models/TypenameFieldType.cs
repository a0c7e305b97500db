namespace IXDELIO.Revit.Addin.Models
{
    /// <summary>
    /// Represents the possible fields that make up a type name.
    /// </summary>
    internal enum TypenameFieldType
    {
        /// <summary>
        /// Brand.
        /// </summary>
        Brand,
        /// <summary>
        /// Voluntary Description
        /// </summary>
        Description,
        /// <summary>
        /// Free Text
        /// </summary>
        Freetext,
        /// <summary>
        /// Product Code
        /// </summary>
        Productcode,
        /// <summary>
        /// Series.
        /// </summary>
        Serie,
        /// <summary>
        /// Type.
        /// </summary>
        Type
    }
}
