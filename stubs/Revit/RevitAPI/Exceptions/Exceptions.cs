// Stand-in for the Revit API: the host's exception types (Autodesk.Revit.Exceptions).
using System;

namespace Autodesk.Revit.Exceptions
{
    public partial class ApplicationException : System.ApplicationException
    {
        public ApplicationException() { }
        public ApplicationException(string message) : base(message) { }
        public ApplicationException(string message, Exception inner) : base(message, inner) { }
    }

    public partial class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException() { }
        public InvalidOperationException(string message) : base(message) { }
    }

    public partial class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException() : base("Attempt to modify the model outside of transaction.") { }
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }

    public partial class InvalidObjectException : InvalidOperationException
    {
        public InvalidObjectException() : base("The referenced object is not valid.") { }
        public InvalidObjectException(string message) : base(message) { }
    }

    public partial class ArgumentException : ApplicationException
    {
        public ArgumentException() { }
        public ArgumentException(string message) : base(message) { }
        public ArgumentException(string message, string paramName) : base(message + (paramName == null ? "" : "\nParameter name: " + paramName)) { ParamName = paramName; }
        public string ParamName { get; }
    }

    public partial class ArgumentNullException : ArgumentException
    {
        public ArgumentNullException() { }
        public ArgumentNullException(string paramName) : base("The input argument is null.", paramName) { }
    }

    public partial class ArgumentOutOfRangeException : ArgumentException
    {
        public ArgumentOutOfRangeException() { }
        public ArgumentOutOfRangeException(string paramName) : base("The input argument is out of range.", paramName) { }
    }

    public partial class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException() : base("The user aborted the pick operation.") { }
        public OperationCanceledException(string message) : base(message) { }
    }

    public partial class FileAccessException : ApplicationException
    {
        public FileAccessException(string message) : base(message) { }
    }

    public partial class FileNotFoundException : ApplicationException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
