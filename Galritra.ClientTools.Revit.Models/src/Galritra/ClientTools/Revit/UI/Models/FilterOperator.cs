namespace Galritra.ClientTools.Revit.UI.Models
{
    /// <summary>
    /// Comparison of a filter criterium; Contains is the default comparison for text.
    /// </summary>
    public enum FilterOperator
    {
        Contains,
        Equals,
        NotEquals,
        BeginsWith,
        EndsWith,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        NotContains,
        HasValue,
        HasNoValue,
    }
}
