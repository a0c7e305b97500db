/*
 * Three levels of update messages: none, update messages only, or all.
 */
namespace IXDELIO.Revit.Addin.Models
{
    internal enum UpdateMessageLevel
    {
        NoMessages,
        OnlyUpdateMessages,
        AllMessages
    }
}
