/*
 * Defines an exception type whose four constructors each pass their arguments straight to
 * Exception, adding no fields or behavior of its own.
 */
using System;
using System.Runtime.Serialization;

namespace Galritra.Registration.SDK
{
  public class RegistrationClientException : Exception
  {
    public RegistrationClientException()
    {
    }

    public RegistrationClientException(string message)
        : base(message)
    {
    }

    public RegistrationClientException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Rebuilds the exception from serialized data during deserialization.
    /// </summary>
    protected RegistrationClientException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
  }
}
