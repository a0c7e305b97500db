namespace Galritra.ClientTools.Revit.UI.Models
{
    /// <summary>
    /// How a filter criterium's text value is compared: as text (default), whole number, yes/no or double.
    /// </summary>
    public enum FilterValueType
    {
        String,
        Int,
        YesNo,
        Double,
    }
}
