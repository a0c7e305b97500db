/*
 * Settings from which LocalFileStorage builds its cache folder path. All three must be non-empty,
 * or its ValidateOptions throws ArgumentNullException.
 */
namespace Galritra.ClientTools
{
  using Galritra.Logging;

  /// <summary>
  /// Defines the options for local filestorage.
  /// </summary>
  public class LocalFileStorageOptions
  {
    public string ApplicationName { get; set; }

    public string ApplicationVendor { get; set; }

    /// <summary>
    /// This is the first path segment, followed by vendor, name and a Cache folder.
    /// </summary>
    public string BasePath { get; set; }

    public override string ToString()
    {
      return new ObjectStringBuilder()
      .AppendProperty(nameof(this.ApplicationName), this.ApplicationName)
      .AppendProperty(nameof(this.ApplicationVendor), this.ApplicationVendor)
      .AppendProperty(nameof(this.BasePath), this.BasePath)
      .ToString();
    }
  }
}
