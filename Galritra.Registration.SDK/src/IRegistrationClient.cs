using System.Threading.Tasks;

namespace Galritra.Registration.SDK
{
  /// <summary>
  /// Registers the user of an application with the registration service.
  /// </summary>
  public interface IRegistrationClient
  {
    /// <summary>
    /// Sends the user's details; a refused or failed registration throws
    /// <see cref="RegistrationClientException" />.
    /// </summary>
    Task SetUserDataAsync(string company, string email, string name);
  }
}
