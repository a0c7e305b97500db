namespace Galritra.ClientTools.Revit
{
    /// <summary>
    /// Whether a parameter belongs to the instance or the type, or which kind of value it holds. Declared in
    /// the parent namespace so that it wins over the host API's ParameterType where both are imported.
    /// </summary>
    public enum ParameterType
    {
        Instance,
        Type,
        Text,
        Number,
    }
}
