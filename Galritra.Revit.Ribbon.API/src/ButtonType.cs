namespace Galritra.Revit.Ribbon.API
{
    /// <summary>
    /// The kind of ribbon element a <see cref="Button"/> definition stands for.
    /// </summary>
    public enum ButtonType
    {
        PushButton,
        PullDown,
        SplitButton,
        Separator,
        Stacked,
        TextBox,
        SlideOut
    }
}
