/*
 * Sends the user's company, email and name, with the application's name, version and vendor from
 * the application context, as one JSON POST to the configured registration address. Each call runs
 * inside a monitored execution block that records the three parameters and the timing. A failed
 * send is logged and rethrown as RegistrationClientException. A non-success status becomes a
 * RegistrationClientException that carries the status code, reason and response body.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Galritra.Logging;
using Galritra.ServiceProvider;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace Galritra.Registration.SDK
{
  /// <summary>
  /// Posts the user's details, with the application's name, version and vendor, as JSON to the
  /// registration route.
  /// </summary>
  internal class RegistrationClient : IRegistrationClient
  {
    /// <summary>
    /// One static client is shared by every instance, including the transient ones the registration
    /// extension creates. A post that runs past the one-minute timeout fails and ends in the catch
    /// below.
    /// </summary>
    private static readonly HttpClient HttpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(1) };

    private readonly IApplicationContext applicationContext;
    private readonly IMonitoredExecutionContext monitoredExecutionContext;
    private readonly RegistrationClientOptions options;

    public RegistrationClient(IMonitoredExecutionContext monitoredExecutionContext, IApplicationContext applicationContext, IOptions<RegistrationClientOptions> options)
    {
      this.monitoredExecutionContext = monitoredExecutionContext;
      this.applicationContext = applicationContext;
      // The options are read once here, so a RegistrationUrl changed after construction is not
      // seen by this instance.
      this.options = options.Value;
    }

    public async Task SetUserDataAsync(string company, string email, string name)
    {
      using (var executionBlock = this.monitoredExecutionContext.MonitorMethod<RegistrationClient>(nameof(this.SetUserDataAsync))
                                    .WithParameter(nameof(company), company)
                                    .WithParameter(nameof(email), email)
                                    .WithParameter(nameof(name), name)
                                    .WithTiming())
      {
        // Only company is replaced by an empty string when null. Email and name are sent as given,
        // and every application field is null when there is no application context.
        var body = JsonConvert.SerializeObject(new
        {
          Company = company ?? string.Empty,
          Email = email,
          Name = name,
          Application = this.applicationContext?.Name,
          Version = this.applicationContext?.Version,
          Vendor = this.applicationContext?.Vendor
        });

        HttpResponseMessage response;
        try
        {
          // Only the send itself is inside the try, so the refusal thrown below is neither logged
          // nor wrapped a second time.
          response = await HttpClient.PostAsync(this.options.RegistrationUrl, new StringContent(body, Encoding.UTF8, "application/json")).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
          executionBlock.LogException(ex);
          throw new RegistrationClientException("The registration service could not be reached.", ex);
        }

        using (response)
        {
          if (!response.IsSuccessStatusCode)
          {
            // The body is read so that the service's own reason reaches the message, e.g. "(400
            // Bad Request): ..." for a rejected request.
            var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            throw new RegistrationClientException($"The registration was refused ({(int)response.StatusCode} {response.ReasonPhrase}): {text}");
          }
        }
      }
    }
  }
}
