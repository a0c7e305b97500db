/*
 * Defines the exception type for authorization service failures, with the usual message,
 * inner-exception and serialization constructors of Exception.
 */
using System;
using System.Runtime.Serialization;

namespace IXDELIO.SDK.Authorization
{
    public class AuthorizationServiceException : Exception
    {
        public AuthorizationServiceException() { }

        public AuthorizationServiceException(string message) : base(message) { }

        public AuthorizationServiceException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Lets the runtime rebuild the exception from serialized data.
        /// </summary>
        protected AuthorizationServiceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
