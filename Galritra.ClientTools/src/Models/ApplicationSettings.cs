/*
 * Carries per-application settings and renders them as text through ObjectStringBuilder.
 */
using Galritra.Logging;

namespace Galritra.ClientTools.Models
{
  using System;

  public class ApplicationSettings
  {
    private string baseUrl = string.Empty;

    /// <summary>
    /// The application name
    /// </summary>
    public string ApplicationName { get; set; }

    public string BaseUrl
    {
      get
      {
        return this.baseUrl + (!this.baseUrl.EndsWith("/") ? "/" : string.Empty);
      }
      set
      {
        this.baseUrl = value;
      }
    }

    public string Language { get; set; }

    public string ProcessName { get; set; }

    /// <summary>
    /// The IoC provider.
    /// </summary>
    public IServiceProvider Provider { get; set; }

    public override string ToString()
    {
      return new ObjectStringBuilder()
        .AppendProperty(nameof(this.ApplicationName), this.ApplicationName)
        .AppendProperty(nameof(this.BaseUrl), this.BaseUrl)
        .AppendProperty(nameof(this.Language), this.Language)
        .AppendProperty(nameof(this.ProcessName), this.ProcessName)
        .AppendProperty(nameof(this.Provider), this.Provider)
        .ToString();
    }
  }
}
