/*
 * Compares a dotted local version with a version downloaded as text from a URL, and reports which
 * part, if any, is newer. Input problems come back as CheckResult states rather than exceptions: a
 * non-numeric local part, a failed download, or a non-numeric downloaded part.
 */
namespace Galritra.ClientTools
{
  using System;
  using System.Net;

  internal class UpdateManager : IUpdateManager
  {
    public CheckResult CheckForUpdate(string localVersion, string versionFileUrl)
    {
      // An empty string splits to one empty part, which fails IsValid and gives LocalVersionError.
      var versionLocal = localVersion.Split('.');
      string availableVersion = string.Empty;
      var versionAvailable = new string[] { };

      if (!this.IsValid(versionLocal))
      {
        return new CheckResult
        {
          State = CheckResultState.LocalVersionError
        };
      }

      try
      {
        using (WebClient webclient = new WebClient())
        {
          var fileContent = webclient.DownloadData(versionFileUrl);
          availableVersion = System.Text.Encoding.Default.GetString(fileContent);
          versionAvailable = availableVersion.Split('.');
        }
      }
      catch
      {
        return new CheckResult
        {
          State = CheckResultState.VersionFileError
        };
      }

      // Parts are compared in order, and the first differing part decides the result; a lower
      // available part gives None. Parts past the shorter version are ignored. Examples: 1.4.2
      // against 1.5.0 gives Minor, 2.0 against 1.9 gives None, and 1.4 against 1.4.1 gives None.
      var result = !this.IsValid(versionAvailable)
                    ? CheckResultState.NewVersionError
                    : int.Parse(versionLocal[0]) != int.Parse(versionAvailable[0])
                    ? (int.Parse(versionLocal[0]) < int.Parse(versionAvailable[0]) ? CheckResultState.Major : CheckResultState.None)
                    : versionLocal.Length > 1 && versionAvailable.Length > 1 && int.Parse(versionLocal[1]) != int.Parse(versionAvailable[1])
                    ? (int.Parse(versionLocal[1]) < int.Parse(versionAvailable[1]) ? CheckResultState.Minor : CheckResultState.None)
                    : versionLocal.Length > 2 && versionAvailable.Length > 2 && int.Parse(versionLocal[2]) != int.Parse(versionAvailable[2])
                    ? (int.Parse(versionLocal[2]) < int.Parse(versionAvailable[2]) ? CheckResultState.Fix : CheckResultState.None)
                    : versionLocal.Length > 3 && versionAvailable.Length > 3 && int.Parse(versionLocal[3]) < int.Parse(versionAvailable[3])
                    ? CheckResultState.Build
                    : CheckResultState.None;

      return new CheckResult
      {
          State = result,
          AvailableVersion = availableVersion
      };
    }

    /// <summary>
    /// Returns true only when every part parses as an int. For example, "1..2" fails on its empty
    /// middle part.
    /// </summary>
    private bool IsValid(string[] versionNumber)
    {
      foreach(var versionPart in versionNumber)
      {
        int output;
        if (!int.TryParse(versionPart, out output))
        {
          return false;
        }
      }
      return true;
    }
  }
}
