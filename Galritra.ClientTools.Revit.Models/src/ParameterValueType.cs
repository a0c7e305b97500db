namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// How a ParameterInfo value is to be read: as text, a yes/no, a single value, an element reference
    /// (values starting with "%"), a number, or a yes/no property of the catalogue.
    /// </summary>
    public enum ParameterValueType
    {
        String,
        Bool,
        Single,
        Element,
        Number,
        YesNo,
    }
}
