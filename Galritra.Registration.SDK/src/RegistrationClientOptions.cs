using Galritra.Logging;

namespace Galritra.Registration.SDK
{
  /// <summary>
  /// The address of the registration route; by default the service on this machine.
  /// </summary>
  public class RegistrationClientOptions
  {
    public string RegistrationUrl { get; set; } = "http://127.0.0.1:5080/registration";

    public override string ToString()
    {
      return new ObjectStringBuilder()
        .AppendProperty(nameof(this.RegistrationUrl), this.RegistrationUrl)
        .ToString();
    }
  }
}
