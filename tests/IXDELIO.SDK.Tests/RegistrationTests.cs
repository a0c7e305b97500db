/*
 * Registers a user against the fixture's registration endpoint, then reads the server's
 * registrations.json to confirm the record was stored with its application name. A second call
 * with an empty name is expected to be refused.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using Galritra.Registration.SDK;
using Galritra.ServiceProvider;
using Xunit;

namespace IXDELIO.SDK.Tests
{
    [Collection(ContentServerCollection.Name)]
    public class RegistrationTests
    {
        private readonly ContentServerFixture server;

        public RegistrationTests(ContentServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void RegistrationIsKeptByTheServiceAndARefusalThrows()
        {
            var context = new ApplicationContext("IXDELIO Revit", "2.1", "Galritra");
            context.AddGalritraRegistration(options => options.RegistrationUrl = server.BaseUrl + "/registration");
            var client = context.GetService<IRegistrationClient>();
            // A fresh address each run keeps records from earlier runs in the shared file from
            // passing the check.
            var email = Guid.NewGuid().ToString("N") + "@example.com";

            client.SetUserDataAsync("Installers Ltd", email, "Jan Jansen").Wait();

            var kept = File.ReadAllText(Path.Combine(server.DataFolder, "registrations.json"));
            Assert.Contains(email, kept);
            Assert.Contains("\"Application\": \"IXDELIO Revit\"", kept);
            // Wait wraps the failure in an AggregateException, so the refusal is checked on its
            // inner exception.
            var refused = Assert.Throws<AggregateException>(() => client.SetUserDataAsync("Installers Ltd", email, string.Empty).Wait());
            Assert.IsType<RegistrationClientException>(refused.InnerException);
        }
    }
}
