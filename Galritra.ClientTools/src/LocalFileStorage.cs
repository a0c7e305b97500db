namespace Galritra.ClientTools
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using Galritra.Logging;
  using Microsoft.Extensions.Options;
  using Newtonsoft.Json;

  /// <summary>
  /// Defines a type that manages the local storage for file storage.
  /// </summary>
  internal sealed class LocalFileStorage : ILocalFileStorage
  {
    #region Private Fields

    /// <summary>
    /// Files live under BasePath\ApplicationVendor\ApplicationName\Cache, one pair per key:
    /// "&lt;key&gt;.cache" for content and "&lt;key&gt;.cacheinfo" for the JSON metadata.
    /// </summary>
    private const string CacheFolderName = "Cache";

    private readonly IMonitoredExecutionContext monitoredExecutionContext = null;
    private readonly LocalFileStorageOptions options = null;

    #endregion

    #region Constructors

    /// <summary>
    /// Options are read once here and not validated until Exists runs, so a missing setting
    /// surfaces on the first storage call rather than at construction.
    /// </summary>
    public LocalFileStorage(IMonitoredExecutionContext monitoredExecutionContext, IOptions<LocalFileStorageOptions> options)
    {
      this.monitoredExecutionContext = monitoredExecutionContext;
      this.options = options.Value;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Delete a StorageItem form the LocalFileStorage.
    /// </summary>
    /// <param name="key">The key of the StorageItem that will be deleted.</param>
    public void DeleteItem(Guid key)
    {
      // Every failure inside is logged and rethrown wrapped in a LocalFileStorageException
      // carrying the key.
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<LocalFileStorage>(nameof(this.DeleteItem))
      .WithParameter(nameof(key), key)
      .WithTiming())
      {
        // A key with only one of its two files present counts as missing, so such a half-written
        // pair is left on disk.
        try
        {
          // Does the StorageItem exists.
          if (this.Exists(key))
          {
            // Construct the filepath of the metadata and the complete file.
            string contentPath = this.DetermineFilePath(key, true);
            string metadataPath = this.DetermineFilePath(key, false);

            // Delete the files.
            executionBlock.LogVerbose(string.Format("Deleting file '{0}'.", contentPath));
            // The content file is deleted first; if the metadata delete then fails, the leftover
            // metadata file alone makes the item report as not existing.
            File.Delete(contentPath);
            executionBlock.LogVerbose(string.Format("Deleted file '{0}'.", contentPath));

            executionBlock.LogVerbose(string.Format("Deleting file '{0}'.", metadataPath));
            File.Delete(metadataPath);
            executionBlock.LogVerbose(string.Format("Deleted file '{0}'.", metadataPath));
          }
        }
        catch (Exception ex)
        {
          executionBlock.LogException(ex);

          throw new LocalFileStorageException(key, string.Format("An error occured while deleting local storage item '{0}'.", key), ex);
        }
      }
    }

    /// <summary>
    /// Determine if the item with the key exists.
    /// </summary>
    /// <param name="key">The unique id for the item.</param>
    /// <returns>True if the item with the key exists; otherwise false.</returns>
    public bool Exists(Guid key)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<LocalFileStorage>(nameof(this.Exists))
      .WithParameter(nameof(key), key)
      .WithTiming())
      {
        try
        {
          // Exists is the only place options are validated, and DeleteItem, GetItem and
          // GetMetadata all pass through it before building paths.
          this.ValidateOptions(this.options);

          // Construct the filepath of the item to check.
          string item = this.DetermineFilePath(key, true);
          string metadata = this.DetermineFilePath(key, false);

          // Both files must be present; either one alone is treated as no item.
          return File.Exists(item) && File.Exists(metadata);
        }
        catch (Exception ex)
        {
          executionBlock.LogException(ex);

          throw new LocalFileStorageException(key, string.Format("An error occured while accessing local storage item '{0}'.", key), ex);
        }
      }
    }

    /// <summary>
    /// Gets the Item in the LocalFileStorage
    /// </summary>
    /// <param name="key">The key of the StorageItem</param>
    /// <returns></returns>
    public StorageItem GetItem(Guid key)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<LocalFileStorage>(nameof(this.GetItem))
      .WithParameter(nameof(key), key)
      .WithTiming())
      {
        try
        {
          // Does the file exists and a valid metadata is found.
          if (this.Exists(key))
          {
            // Create a new StorageItem and populate the metadata.
            StorageItemMetadata metadata = this.GetMetadata(key);
            // GetMetadata returns null when the item is missing or when the JSON deserializes to
            // null, and either case is turned into an error here.
            if (metadata == null)
            {
              throw new FileNotFoundException(string.Format("Could not find the metadata for '{0}'.", key));
            }
            // The content is copied into a MemoryStream, so the whole file is held in memory and
            // the file handle is released before returning.
            StorageItem storageItem = new StorageItem
            {
              Content = new MemoryStream(),
              Metadata = metadata,
            };

            // Construct the filepath of the compressed item.
            string filePath = this.DetermineFilePath(key, true);

            executionBlock.LogVerbose(string.Format("Retrieving file '{0}'.", filePath));

            // Copy the inflated stream to the content of the StorageItem.
            // Opening the content in read-only mode.
            using (FileStream inflated = File.OpenRead(filePath))
            {
              inflated.Seek(0, SeekOrigin.Begin);
              // After the copy the MemoryStream position is at its end; callers must seek to 0
              // before reading Content.
              inflated.CopyTo(storageItem.Content);
              inflated.Close();
            }

            executionBlock.LogVerbose(string.Format("Retrieved file '{0}'.", filePath));

            return storageItem;
          }
          else
          {
            // A missing item yields null rather than an exception.
            return null;
          }
        }
        catch (Exception ex)
        {
          executionBlock.LogException(ex);

          throw new LocalFileStorageException(key, string.Format("An error occured while accessing local storage item '{0}'.", key), ex);
        }
      }
    }

    /// <summary>
    /// Gets the metadata of the StorageItem.
    /// </summary>
    /// <param name="key">The key of the StorageItem</param>
    /// <returns></returns>
    public StorageItemMetadata GetMetadata(Guid key)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<LocalFileStorage>(nameof(this.GetMetadata))
      .WithParameter(nameof(key), key)
      .WithTiming())
      {
        try
        {
          // Does the file exists and a valid metadata is found.
          if (this.Exists(key))
          {
            // Construct the filepath of the metadata.
            string metadata = this.DetermineFilePath(key, false);

            executionBlock.LogVerbose(string.Format("Retrieving file '{0}'.", metadata));

            using (StreamReader streamReader = File.OpenText(metadata))
            {
              string metadataContent = streamReader.ReadToEnd();

              executionBlock.LogVerbose(string.Format("Retrieved file '{0}'.", metadata));

              // Only "key", "name" and "version" map to properties; other JSON fields are ignored.
              return JsonConvert.DeserializeObject<StorageItemMetadata>(metadataContent);
            }
          }
          else
          {
            return null;
          }
        }
        catch (Exception ex)
        {
          executionBlock.LogException(ex);

          throw new LocalFileStorageException(key, string.Format("An error occured while accessing local storage item '{0}'.", key), ex);
        }
      }
    }

    /// <summary>
    /// Store the StorageItem in the LocalFileStorage
    /// </summary>
    /// <param name="item">The StorageItem that will be stored.</param>
    public void SaveItem(StorageItem item)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<LocalFileStorage>(nameof(this.SaveItem))
      .WithParameter(nameof(item), item)
      .WithTiming())
      {
        try
        {
          // The key is mandatory.
          if (item.Key.Equals(Guid.Empty))
          {
            // The check reads item.Key, which comes from Metadata, so a null Metadata fails here
            // as a NullReferenceException and gets wrapped with Guid.Empty.
            throw new ArgumentNullException("Key");
          }

          // Ensure that all directories are valid.
          this.EnsureDirectory();

          // Construct the filepaths of the metadata and the complete file.
          string completePath = this.DetermineFilePath(item.Metadata.Key, true);
          // Paths come from Metadata.Key, the same value the Key check above reads.
          string metadataPath = this.DetermineFilePath(item.Metadata.Key, false);

          executionBlock.LogVerbose(string.Format("Storing file '{0}'.", metadataPath));

          // Store the metadata in the cacheinfo file.
          string metadataJson = JsonConvert.SerializeObject(item.Metadata);

          // The metadata is written before the content, so a failure between the two writes leaves
          // a pair where Exists may still see an older content file as valid.
          File.WriteAllText(metadataPath, metadataJson);

          executionBlock.LogVerbose(string.Format("Stored file '{0}'.", metadataPath));

          executionBlock.LogVerbose(string.Format("Storing file '{0}'.", completePath));

          // Create a binary file from the StorageItem Content stream filled with bytes.
          using (FileStream deflated = File.Create(completePath))
          {
            // Set the source Stream position to 0.
            item.Content.Seek(0, SeekOrigin.Begin);

            // Copy the complete Storage stream to the filestream.
            item.Content.CopyTo(deflated);
            // Content must be seekable, since it is rewound to 0 before copying; the whole stream
            // is written regardless of where the caller left it.
            deflated.Close();
          }

          executionBlock.LogVerbose(string.Format("Stored file '{0}'.", completePath));
        }
        catch (Exception ex)
        {
          executionBlock.LogException(ex);

          // item itself is not null-checked, so a null item fails in this handler too.
          Guid key = item.Metadata == null ? Guid.Empty : item.Metadata.Key;
          throw new LocalFileStorageException(key, string.Format("An error occured while storing local storage item '{0}'.", key), ex);
        }
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Determine the filepath of the StorageItem or the metadata.
    /// </summary>
    /// <param name="key">The key of the StorageItem</param>
    /// <param name="item">Is it an item or meta.</param>
    /// <returns>The filepath.</returns>
    private string DetermineFilePath(Guid key, bool item)
    {
      // Determine the file extension.
      string extension = item ? "cache" : "cacheinfo";

      // The separator before the file name is a hard-coded backslash, so this path form is
      // Windows-specific. Example: "C:\Data", "V", "App", key →
      // "C:\Data\V\App\Cache\<guid>.cache".
      return Path.Combine(options.BasePath, options.ApplicationVendor, options.ApplicationName,
        CacheFolderName) + @"\" + key.ToString("D") + "." + extension;
    }

    /// <summary>
    /// Ensure that all directories exists.
    /// </summary>
    private void EnsureDirectory()
    {
      // CreateDirectory creates every missing level and does nothing when the folder already
      // exists.
      Directory.CreateDirectory(Path.Combine(options.BasePath, options.ApplicationVendor, options.ApplicationName,
        CacheFolderName));
    }

    /// <summary>
    /// Validates if the all the properties in the options are filled.
    /// </summary>
    /// <param name="options">The options to validate.</param>
    private void ValidateOptions(LocalFileStorageOptions options)
    {
      // Empty and null are both rejected; whitespace-only values pass.
      if (string.IsNullOrEmpty(options.ApplicationName))
      {
        throw new ArgumentNullException("ApplicationName");
      }

      if (string.IsNullOrEmpty(options.ApplicationVendor))
      {
        throw new ArgumentNullException("ApplicationVendor");
      }

      if (string.IsNullOrEmpty(options.BasePath))
      {
        throw new ArgumentNullException("BasePath");
      }
    }

    #endregion
  }
}
