using System;
using System.Runtime.Serialization;

namespace IXDELIO.SDK
{
    /// <summary>
    /// Raised when the content service cannot be reached, refuses a call or answers with an error.
    /// </summary>
    public class IXDELIOClientException : Exception
    {
        public IXDELIOClientException() { }

        public IXDELIOClientException(string message) : base(message) { }

        public IXDELIOClientException(string message, Exception innerException) : base(message, innerException) { }

        protected IXDELIOClientException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
