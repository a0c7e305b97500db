using System;
using System.Runtime.Serialization;

namespace IXDELIO.SDK
{
    /// <summary>
    /// Raised when the content service answered, but the content it returned is invalid or
    /// incomplete. Callers catch it before <see cref="IXDELIOClientException" />.
    /// </summary>
    public class IXDELIOClientDataException : IXDELIOClientException
    {
        public IXDELIOClientDataException() { }

        public IXDELIOClientDataException(string message) : base(message) { }

        public IXDELIOClientDataException(string message, Exception innerException) : base(message, innerException) { }

        protected IXDELIOClientDataException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
