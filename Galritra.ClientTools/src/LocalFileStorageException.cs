namespace Galritra.ClientTools
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// Defines the exception that is thrown when an error occurs durring storage of a StorageItem.
  /// </summary>
  public class LocalFileStorageException : Exception
  {
    /// <summary>
    /// Key stays Guid.Empty when no key is supplied.
    /// </summary>
    public LocalFileStorageException()
    {
    }

    public LocalFileStorageException(Guid key)
    {
      this.Key = key;
    }

    public LocalFileStorageException(Guid key, string message) : base(message)
    {
      this.Key = key;
    }

    public LocalFileStorageException(Guid key, string message, Exception innerException) : base(message, innerException)
    {
      this.Key = key;
    }

    /// <summary>
    /// The key is taken as a parameter and is not read from the serialization info.
    /// </summary>
    public LocalFileStorageException(Guid key, SerializationInfo info, StreamingContext context) : base(info, context)
    {
      this.Key = key;
    }

    /// <summary>
    /// Guid.Empty means the failing item had no known key.
    /// </summary>
    public Guid Key { get; }
  }
}
