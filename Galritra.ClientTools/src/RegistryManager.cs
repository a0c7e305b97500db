namespace Galritra.ClientTools
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text.RegularExpressions;
  using Galritra.ClientTools.Models;
  using Galritra.Logging;
  using Microsoft.Extensions.Options;
  using Microsoft.Win32;

  /// <summary>
  /// Defines the manager that will read and write entries to the Windows registry
  /// </summary>
  internal class RegistryManager : IRegistryManager
  {
    #region Private Fields

    private readonly IMonitoredExecutionContext monitoredExecutionContext = null;
    private readonly RegistryManagerOptions options;

    #endregion

    #region Constructor

    /// <summary>
    /// Options are validated eagerly, so a missing vendor or name fails when the manager is
    /// constructed.
    /// </summary>
    public RegistryManager(IMonitoredExecutionContext monitoredExecutionContext, IOptions<RegistryManagerOptions> options)
    {
      this.ValidateOptions(options.Value);
      this.monitoredExecutionContext = monitoredExecutionContext;
      this.options = options.Value;
    }

    #endregion

    #region Private Properties

    /// <summary>
    /// Every key is rooted at Software\&lt;vendor&gt;\&lt;name&gt; under HKCU or HKLM; writing
    /// under HKLM usually needs elevated rights.
    /// </summary>
    private string BasePath
    {
      get
      {
        return "Software\\" + this.options.ApplicationVendor + "\\" + this.options.ApplicationName;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Delete a Registry item form the RegistryManager.
    /// </summary>
    /// <param name="key">The key of the registry item that will be deleted.</param>
    /// <param name="valueName">The value name of the registry item that will be deleted.</param>
    /// <param name="useMachine">If the machine key needs to be used.</param>
    public void DeleteItem(string key, string valueName, bool useMachine = false)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<RegistryManager>(nameof(this.DeleteItem))
                           .WithParameter(nameof(key), key)
                           .WithParameter(nameof(valueName), valueName)
                           .WithParameter(nameof(useMachine), useMachine)
                           .WithTiming())
      {
        try
        {
          RegistryKey regkey;
          if (useMachine)
          {
            // The key is opened writable; a missing key leaves nothing to delete and the call
            // returns quietly.
            regkey = Registry.LocalMachine.OpenSubKey(this.BasePath + "\\" + key, true);
          }
          else
          {
            regkey = Registry.CurrentUser.OpenSubKey(this.BasePath + "\\" + key, true);
          }

          // If found delete.
          if (regkey != null)
          {
            // Passing false means a missing value name is not an error.
            regkey.DeleteValue(valueName, false);
          }
        }
        catch (Exception ex)
        {
          executionBlock.LogException(ex);
          // "throw ex" resets the stack trace to this line.
          throw ex;
        }
      }
    }

    /// <summary>
    /// Get a RegistryItem.
    /// </summary>
    /// <param name="applicationName">The name of the application folder.</param>
    /// <param name="key">The Registry Key name.</param>
    /// <param name="valueName">The Registry Value name.</param>
    /// <param name="defaultValue">The default value when the key doesn't exists.</param>
    /// <param name="useMachine">If the machine key needs to be used.</param>
    /// <returns><see cref="RegistryItem"/></returns>
    public RegistryItem GetItem(string applicationName, string key, string valueName, string defaultValue, bool useMachine = false)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<RegistryManager>(nameof(this.GetItem))
                           .WithParameter(nameof(applicationName), applicationName)
                           .WithParameter(nameof(key), key)
                           .WithParameter(nameof(valueName), valueName)
                           .WithParameter(nameof(defaultValue), defaultValue)
                           .WithParameter(nameof(useMachine), useMachine)
                           .WithTiming())
      {
        var registryItem = new RegistryItem();

        try
        {
          RegistryKey regkey;

          // A blank applicationName falls back to this manager's own application folder, and the
          // vendor is always kept.
          var appfolder = string.IsNullOrWhiteSpace(applicationName)
                          ? this.BasePath
                          : "Software\\" + this.options.ApplicationVendor + "\\" + applicationName;

          if (useMachine)
          {
            // Reading has a side effect: a missing key is created, so under HKLM a read can fail
            // for lack of rights, and that failure returns null.
            regkey = Registry.LocalMachine.OpenSubKey(appfolder + "\\" + key);
            if (regkey == null)
            {
              regkey = Registry.LocalMachine.CreateSubKey(appfolder + "\\" + key);
            }
          }
          else
          {
            regkey = Registry.CurrentUser.OpenSubKey(appfolder + "\\" + key);
            if (regkey == null)
            {
              regkey = Registry.CurrentUser.CreateSubKey(appfolder + "\\" + key);
            }
          }
          var value = regkey.GetValue(valueName);

          registryItem.Key = key;
          // A null defaultValue with a missing value throws here, which is caught and returns
          // null.
          registryItem.ValueData = (value != null) ? value.ToString() : defaultValue.ToString();
          registryItem.ValueName = valueName;
        }
        catch (Exception ex)
        {
          executionBlock.LogException(ex);
          // Unlike the writers, the readers swallow errors and return null, so callers must check
          // for null.
          return null;
        }
        return registryItem;
      }
    }

    /// <summary>
    /// Get a RegistryItem.
    /// </summary>
    /// <param name="key">The Registry Key name.</param>
    /// <param name="valueName">The Registry Value name.</param>
    /// <param name="defaultValue">The default value when the key doesn't exists.</param>
    /// <param name="useMachine">If the machine key needs to be used.</param>
    /// <returns><see cref="RegistryItem"/></returns>
    public RegistryItem GetItem(string key, string valueName, string defaultValue, bool useMachine = false)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<RegistryManager>(nameof(this.GetItem))
                           .WithParameter(nameof(key), key)
                           .WithParameter(nameof(valueName), valueName)
                           .WithParameter(nameof(defaultValue), defaultValue)
                           .WithParameter(nameof(useMachine), useMachine)
                           .WithTiming())
      {
        var registryItem = new RegistryItem();

        try
        {
          RegistryKey regkey;

          if (useMachine)
          {
            regkey = Registry.LocalMachine.OpenSubKey(this.BasePath + "\\" + key);
            if (regkey == null)
            {
              regkey = Registry.LocalMachine.CreateSubKey(this.BasePath + "\\" + key);
            }
          }
          else
          {
            regkey = Registry.CurrentUser.OpenSubKey(this.BasePath + "\\" + key);
            if (regkey == null)
            {
              regkey = Registry.CurrentUser.CreateSubKey(this.BasePath + "\\" + key);
            }
          }
          var value = regkey.GetValue(valueName);

          registryItem.Key = key;
          registryItem.ValueData = (value != null) ? value.ToString() : defaultValue.ToString();
          registryItem.ValueName = valueName;
        }
        catch (Exception ex)
        {
          executionBlock.LogException(ex);
          return null;
        }
        return registryItem;
      }
    }

    /// <summary>
    /// Get a RegistryItem.
    /// </summary>
    /// <param name="key">The Registry Key name.</param>
    /// <param name="valueName">The Registry Value name.</param>
    /// <param name="useMachine">If the machine key needs to be used.</param>
    /// <returns>RegistryItem</returns>
    public RegistryItem GetItem(string key, string valueName, bool useMachine = false)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<RegistryManager>(nameof(this.GetItem))
                           .WithParameter(nameof(key), key)
                           .WithParameter(nameof(valueName), valueName)
                           .WithParameter(nameof(useMachine), useMachine)
                           .WithTiming())
      {
        var registryItem = new RegistryItem();

        try
        {
          RegistryKey regkey;

          if (useMachine)
          {
            regkey = Registry.LocalMachine.OpenSubKey(this.BasePath + "\\" + key);
            if (regkey == null)
            {
              regkey = Registry.LocalMachine.CreateSubKey(this.BasePath + "\\" + key);
            }
          }
          else
          {
            regkey = Registry.CurrentUser.OpenSubKey(this.BasePath + "\\" + key);
            if (regkey == null)
            {
              regkey = Registry.CurrentUser.CreateSubKey(this.BasePath + "\\" + key);
            }
          }
          var value = regkey.GetValue(valueName);

          registryItem.Key = key;
          // A missing value becomes an empty string, which cannot be told apart from a stored
          // empty value.
          registryItem.ValueData = (value != null) ? value.ToString() : string.Empty;
          registryItem.ValueName = valueName;
        }
        catch(Exception ex)
        {
          executionBlock.LogException(ex);
          return null;
        }
        return registryItem;
      }
    }

    /// <summary>
    /// Get a RegistryItem
    /// </summary>
    /// <param name="valueName">The name of the value</param>
    /// <param name="useMachine">If machine or current user set to true if machine</param>
    /// <returns></returns>
    public RegistryItem GetItem(string valueName, bool useMachine = false)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<RegistryManager>(nameof(this.GetItem))
                           .WithParameter(nameof(valueName), valueName)
                           .WithParameter(nameof(useMachine), useMachine)
                           .WithTiming())
      {
        var registryItem = new RegistryItem();

        try
        {
          RegistryKey regkey;

          if (useMachine)
          {
            // BasePath is never null, so the ?? fallback does not take effect; this overload reads
            // values directly on the application key.
            regkey = Registry.LocalMachine.OpenSubKey(this.BasePath ?? string.Empty);
            if (regkey == null)
            {
              regkey = Registry.LocalMachine.CreateSubKey(this.BasePath ?? string.Empty);
            }
          }
          else
          {
            regkey = Registry.CurrentUser.OpenSubKey(this.BasePath ?? string.Empty);
            if (regkey == null)
            {
              regkey = Registry.CurrentUser.CreateSubKey(this.BasePath ?? string.Empty);
            }
          }
          var value = regkey.GetValue(valueName);

          // Key is empty because the value lives on the application root rather than a subkey.
          registryItem.Key = string.Empty;
          registryItem.ValueData = (value != null) ? value.ToString() : string.Empty;
          registryItem.ValueName = valueName;
        }
        catch (Exception ex)
        {
          executionBlock.LogException(ex);
          return null;
        }
        return registryItem;
      }
    }

    /// <summary>
    /// Retrieve the items from the key.
    /// </summary>
    /// <param name="key">The key to get the values from.</param>
    /// <param name="useMachine">If the machine key needs to be used.</param>
    /// <returns></returns>
    public IEnumerable<RegistryItem> GetItems(string key = null, bool useMachine = false)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<RegistryManager>(nameof(this.GetItems))
                           .WithParameter(nameof(key), key)
                           .WithParameter(nameof(useMachine), useMachine)
                           .WithTiming())
      {
        var registryItems = new List<RegistryItem>();
        try
        {
          if (string.IsNullOrEmpty(key))
          {
            // Without a key, every direct subkey is read and flattened one level deep; values on
            // the root itself are not included.
            RegistryKey regkey = useMachine ? Registry.LocalMachine.OpenSubKey(this.BasePath) : Registry.CurrentUser.OpenSubKey(this.BasePath);
            if (regkey == null)
            {
              return registryItems;
            }

            foreach (string name in regkey.GetSubKeyNames())
            {
              // The recursive call passes useMachine, so subkeys are read from the same hive that
              // was listed.
              registryItems.AddRange(this.GetItems(name, useMachine));
            }
          }
          else
          {
            RegistryKey regkey = useMachine ? Registry.LocalMachine.OpenSubKey(this.BasePath + "\\" + key) : Registry.CurrentUser.OpenSubKey(this.BasePath + "\\" + key);
            if (regkey == null)
            {
              return registryItems;
            }

            foreach (string valueName in regkey.GetValueNames())
            {
              // Each value is read through GetItem from the same hive, which returns null on
              // error, so the list can contain nulls.
              registryItems.Add(this.GetItem(key, valueName, useMachine));
            }
          }
        }
        catch(Exception ex)
        {
          executionBlock.LogException(ex);
          // An error discards partial results and returns null, while a missing key returns an
          // empty list.
          return null;
        }
        return registryItems;
      }
    }

    /// <summary>
    /// Retrieve a list of the sub key names.
    /// </summary>
    /// <param name="key">The key to get the sub keys names from.</param>
    /// <param name="useMachine">If the machine key needs to be used.</param>
    /// <returns>List<string></string></returns>
    public List<string> GetSubKeyNames(string key = null, bool useMachine = false)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<RegistryManager>(nameof(this.GetSubKeyNames))
                           .WithParameter(nameof(key), key)
                           .WithParameter(nameof(useMachine), useMachine)
                           .WithTiming())
      {
        List<string> values = new List<string>();

        try
        {
          // An empty key lists the subkeys of the application root; otherwise it lists those of
          // BasePath\key.
          RegistryKey regkey = string.IsNullOrEmpty(key) ? (useMachine ? Registry.LocalMachine.OpenSubKey(this.BasePath) : Registry.CurrentUser.OpenSubKey(this.BasePath)) : (useMachine ? Registry.LocalMachine.OpenSubKey(this.BasePath + "\\" + key) : Registry.CurrentUser.OpenSubKey(this.BasePath + "\\" + key));
          if (regkey == null)
          {
            return values;
          }

          values = regkey.GetSubKeyNames().ToList();
        }
        catch(Exception ex)
        {
          executionBlock.LogException(ex);
          return null;
        }
        return values;
      }
    }

    /// <summary>
    /// Write a RegistryItem to the RegistryManager store.
    /// </summary>
    /// <param name="registryItem">The key and value to be written.</param>
    /// <param name="overwrite">Overwrite existing item.</param>
    /// <param name="useMachine">If the machine key needs to be used.</param>
    public void SaveItem(RegistryItem registryItem, bool overwrite = false, bool useMachine = false)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<RegistryManager>(nameof(this.SaveItem))
                           .WithParameter(nameof(registryItem), registryItem)
                           .WithParameter(nameof(overwrite), overwrite)
                           .WithParameter(nameof(useMachine), useMachine)
                           .WithTiming())
      {
        try
        {
          // Invalid input is logged and skipped without throwing, so SaveItems carries on past bad
          // entries.
          if (registryItem == null || string.IsNullOrEmpty(registryItem.Key) || string.IsNullOrEmpty(registryItem.ValueName))
          {
            executionBlock.LogException(new ArgumentNullException("registryItem"));
            return;
          }

          // CreateSubKey opens an existing key or creates it, writable either way.
          RegistryKey regkey = useMachine ? Registry.LocalMachine.CreateSubKey(this.BasePath + "\\" + registryItem.Key) : Registry.CurrentUser.CreateSubKey(this.BasePath + "\\" + registryItem.Key);

          // If the item know exist and it is opted for overwriting. of the item doesn't exist.
          if ((regkey.GetValueNames().Contains(registryItem.ValueName) && overwrite) || (!regkey.GetValueNames().Contains(registryItem.ValueName)))
          {
            // The data is stored as a string value, so reads always return the text form.
            regkey.SetValue(registryItem.ValueName, registryItem.ValueData);
          }

          // Flush it to the registry.
          regkey.Flush();
        }
        catch(Exception ex)
        {
          executionBlock.LogException(ex);
          throw ex;
        }
      }
    }

    /// <summary>
    /// Write a RegistryItem to the RegistryManager storage
    /// </summary>
    /// <param name="applicationName">The name of the Application folder</param>
    /// <param name="registryItem">The key and value to be written</param>
    /// <param name="overwrite">Overwrite existing item</param>
    /// <param name="useMachine">If false stores in HKey_Current_User</param>
    public void SaveItem(string applicationName, RegistryItem registryItem, bool overwrite = false, bool useMachine = false)
    {
      using (var executionBlock = monitoredExecutionContext.MonitorMethod<RegistryManager>(nameof(this.SaveItem))
                           .WithParameter(nameof(applicationName), applicationName)
                           .WithParameter(nameof(registryItem), registryItem)
                           .WithParameter(nameof(overwrite), overwrite)
                           .WithParameter(nameof(useMachine), useMachine)
                           .WithTiming())
      {
        try
        {
          if (registryItem == null || string.IsNullOrEmpty(registryItem.Key) || string.IsNullOrEmpty(registryItem.ValueName))
          {
            executionBlock.LogException(new ArgumentNullException("registryItem"));
            return;
          }

          // This uses the same fallback rule as the matching GetItem, so the two resolve to the
          // same folder.
          var appfolder = string.IsNullOrWhiteSpace(applicationName)
                          ? this.BasePath
                          : "Software\\" + this.options.ApplicationVendor + "\\" + applicationName;

          RegistryKey regkey = useMachine ? Registry.LocalMachine.CreateSubKey(appfolder + "\\" + registryItem.Key) : Registry.CurrentUser.CreateSubKey(appfolder + "\\" + registryItem.Key);

          // If the item know exist and it is opted for overwriting. of the item doesn't exist.
          if ((regkey.GetValueNames().Contains(registryItem.ValueName) && overwrite) || (!regkey.GetValueNames().Contains(registryItem.ValueName)))
          {
            regkey.SetValue(registryItem.ValueName, registryItem.ValueData);
          }

          // Flush it to the registry.
          regkey.Flush();
        }
        catch (Exception ex)
        {
          executionBlock.LogException(ex);
          throw ex;
        }
      }
    }

    /// <summary>
    /// Write multipel registry items to the RegistryManager store.
    /// <paramref name="registryItems">List of registry items that need to be saved.</paramref>
    /// <paramref name="overwrite">Overwrite existing item.</paramref>
    /// <paramref name="useMachine">If the machine key needs to be used.</paramref>
    /// </summary>
    public void SaveItems(IEnumerable<RegistryItem> registryItems, bool overwrite = false, bool useMachine = false)
    {
      using (monitoredExecutionContext.MonitorMethod<RegistryManager>(nameof(this.SaveItems))
                           .WithParameter(nameof(registryItems), registryItems)
                           .WithParameter(nameof(overwrite), overwrite)
                           .WithParameter(nameof(useMachine), useMachine)
                           .WithTiming())
      {
        // A null collection throws here, and the first SaveItem that throws stops the rest.
        foreach (RegistryItem registryItem in registryItems)
        {
          this.SaveItem(registryItem, overwrite, useMachine);
        }
      }
    }

    /// <summary>
    /// Get's the path with all the constants available for the user and system filled in.
    /// <param name="pathName">The path with the mappings to expand.</param>
    /// <returns></returns>
    /// </summary>
    public string GetExpandedPath(string pathName)
    {
      // A null or empty path returns null rather than an empty string.
      string output = null;

      // Check if input exists otherwise return null.
      if (string.IsNullOrEmpty(pathName))
      {
        return output;
      }

      // Only paths containing "%" are expanded; others come back as a copy.
      if (pathName.Contains("%"))
      {
        // Replace tags with actual values.
        output = Regex.Replace(pathName, "%[Aa][Pp][Pp][Dd][Aa][Tt][Aa]%", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
        // COMMONAPPDATA is not a real environment variable, so it has to be replaced here; the
        // final ExpandEnvironmentVariables handles any remaining real variables.
        output = Regex.Replace(output, "%[Cc][Oo][Mm][Mm][Oo][Nn][Aa][Pp][Pp][Dd][Aa][Tt][Aa]%", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
        output = Regex.Replace(output, "%[Ll][Oo][Cc][Aa][Ll][Aa][Pp][Pp][Dd][Aa][Tt][Aa]%", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
        // A null environment variable as the replacement becomes an empty string, so the token is
        // removed.
        output = Regex.Replace(output, "%[Aa][Ll][Ll][Uu][Ss][Ee][Rr][Ss][Pp][Rr][Oo][Ff][Ii][Ll][Ee]%", Environment.GetEnvironmentVariable("ALLUSERSPROFILE"));
        output = Regex.Replace(output, "%[Uu][Ss][Ee][Rr][Pp][Rr][Oo][Ff][Ii][Ll][Ee]%", Environment.GetEnvironmentVariable("USERPROFILE"));
        output = Regex.Replace(output, "%[Tt][Ee][Mm][Pp]%", Environment.GetEnvironmentVariable("TEMP"));
        output = Environment.ExpandEnvironmentVariables(output);
      }
      else
      {
        output = (string)pathName.Clone();
      }

      return output;
    }

    /// <summary>
    /// This method return the parameterized path name of the input string.
    /// </summary>
    /// <param name="pathName">The path you want to turn into a parameterized path.</param>
    /// <returns></returns>
    public string GetParameterizedPath(string pathName)
    {
      string output = null;

      // Don't process null.
      if (string.IsNullOrEmpty(pathName))
      {
        return output;
      }

      // The order matters when folders nest: LocalApplicationData usually sits under USERPROFILE,
      // so the more specific folders are replaced first. Matching is case-sensitive.
      output = pathName.Replace(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "%APPDATA%");
      output = output.Replace(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "%COMMONAPPDATA%");
      output = output.Replace(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "%LOCALAPPDATA%");
      // A missing ALLUSERSPROFILE, USERPROFILE or TEMP passes null to Replace, which throws.
      output = output.Replace(Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), "%ALLUSERSPROFILE%");
      output = output.Replace(Environment.GetEnvironmentVariable("USERPROFILE"), "%USERPROFILE%");
      output = output.Replace(Environment.GetEnvironmentVariable("TEMP"), "%TEMP%");

      return output;
    }

    /// <summary>
    /// Replace all environment varibale in a text with the real value.
    /// </summary>
    /// <param name="input"><see cref="string"/></param>
    /// <returns><see cref="string"/></returns>
    public string ExpandUser(string input)
    {
      string output = null;

      // Don't process null.
      if (string.IsNullOrEmpty(input))
      {
        return output;
      }

      if (input.Contains("%"))
      {
        // Dots in the name are turned into underscores, e.g. "j.doe" gives "j_doe", so expansion
        // does not give back the exact user name.
        string userFilterd = Environment.GetEnvironmentVariable("USERNAME").Replace(".", "_");
        output = Regex.Replace(input, "%[Uu][Ss][Ee][Rr][Nn][Aa][Mm][Ee]%", userFilterd);

        string domainFilterd = Environment.GetEnvironmentVariable("USERDOMAIN").Replace(".", "_");
        output = Regex.Replace(output, "%[Uu][Ss][Ee][Rr][Dd][Oo][Mm][Aa][Ii][Nn]%", domainFilterd);
      }
      else
      {
        // Input without "%" is returned as a copy; a missing USERNAME or USERDOMAIN variable
        // throws.
        output = (string)input.Clone();
      }
      return output;
    }

    /// <summary>
    /// Replace all user entry particles in the text with it apropriate environment varibale.
    /// </summary>
    /// <param name="input"><see cref="string"/></param>
    /// <returns><see cref="string"/></returns>
    public string GetParameterizedUser(string input)
    {
      string output = null;

      // Don't process null.
      if (string.IsNullOrEmpty(input))
      {
        return output;
      }

      // Replace tags with actual values.
      string userFilterd = Environment.GetEnvironmentVariable("USERNAME").Replace(".", "_");

      // This is a plain substring replace, so any text equal to the filtered user name is
      // replaced, including inside longer words.
      output = input.Replace(userFilterd, "%USERNAME%");

      string domainFilterd = Environment.GetEnvironmentVariable("USERDOMAIN").Replace(".", "_");

      // The domain is replaced after the user name, so a domain that appears inside the user name
      // is affected by the first replace.
      output = output.Replace(domainFilterd, "%USERDOMAIN%");

      return output;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Validates if the all the properties in the options are filled.
    /// </summary>
    /// <param name="options">The options to validate.</param>
    private void ValidateOptions(RegistryManagerOptions options)
    {
      // Only vendor and name are required, and they form the registry path.
      if (string.IsNullOrEmpty(options.ApplicationName))
      {
        throw new ArgumentNullException(nameof(options.ApplicationName));
      }
      if (string.IsNullOrEmpty(options.ApplicationVendor))
      {
        throw new ArgumentNullException(nameof(options.ApplicationVendor));
      }
    }

    #endregion
  }
}
