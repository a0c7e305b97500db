namespace Galritra.ClientTools
{
  /// <summary>
  /// Values 1–4 name the most significant version part that is newer; the 90s values are error
  /// states.
  /// </summary>
  public enum CheckResultState
  {
    None = 0,
    Major = 1,
    Minor = 2,
    Fix = 3,
    Build = 4,
    VersionFileError = 90,
    LocalVersionError = 91,
    NewVersionError = 92
  }

  /// <summary>
  /// Defines the type that contains the result to download.
  /// </summary>
  public class CheckResult
  {
    #region Properties

    /// <summary>
    /// This holds the raw text of the version file as downloaded, with no trimming.
    /// </summary>
    public string AvailableVersion { get; set; }

    public CheckResultState State { get; set; }

    #endregion
  }
}
