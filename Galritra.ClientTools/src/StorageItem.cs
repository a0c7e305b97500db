/*
 * Models a cached entry as a content stream plus metadata. LocalFileStorage writes them to
 * separate .cache and .cacheinfo files, both named by the metadata key.
 */
namespace Galritra.ClientTools
{
  using System;
  using System.IO;

  using Galritra.Logging;

  /// <summary>
  /// Defines the item that is stored in the local storage.
  /// </summary>
  public class StorageItem
  {
    #region Constructors

    public StorageItem()
    {
      // Metadata is created up front because Key reads and writes through it. Setting Metadata to
      // null makes Key throw.
      this.Metadata = new StorageItemMetadata();
    }

    #endregion

    #region Properties

    public Stream Content { get; set; }

    /// <summary>
    /// The key exists only in Metadata, so the key serialised into .cacheinfo always matches the
    /// one naming both files.
    /// </summary>
    public Guid Key
    {
      get
      {
        return this.Metadata.Key;
      }
      set
      {
        this.Metadata.Key = value;
      }
    }

    public StorageItemMetadata Metadata { get; set; }

    #endregion

    #region Public Methods

    public override string ToString()
    {
      return new ObjectStringBuilder()
        .AppendProperty(nameof(this.Key), this.Key)
        .AppendProperty(nameof(this.Metadata), this.Metadata)
        .ToString();
    }

    #endregion
  }

  /// <summary>
  /// Defines the metadata that belongs to the item that is stored in the local storage.
  /// </summary>
  public class StorageItemMetadata
  {
    #region Properties

    /// <summary>
    /// These lower-case names form the .cacheinfo JSON layout. If they are renamed, fields in files
    /// written earlier stay unfilled when read back.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(PropertyName = "key")]
    public Guid Key { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
    public string Name { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "version")]
    public string Version { get; set; }

    #endregion

    #region Public Methods

    public override string ToString()
    {
      return new ObjectStringBuilder()
        .AppendProperty(nameof(this.Key), this.Key)
        .AppendProperty(nameof(this.Name), this.Name)
        .AppendProperty(nameof(this.Version), this.Version)
        .ToString();
    }

    #endregion
  }
}
