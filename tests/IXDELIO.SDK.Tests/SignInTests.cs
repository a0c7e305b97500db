/*
 * Exercises the sign-in paths against the fixture: the login dialog when no user name is set, the
 * password grant with a single refresh, a wrong password, and a client configured without any
 * account. Each test builds its own context; SDKGlobals are process-wide, so the context made last
 * decides which account is used.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Net;
using IXDELIO.SDK.Authorization;
using Xunit;

namespace IXDELIO.SDK.Tests
{
    [Collection(ContentServerCollection.Name)]
    public class SignInTests
    {
        private readonly ContentServerFixture server;

        public SignInTests(ContentServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void LoginDialogCodeIsExchangedForATokenTheServiceAccepts()
        {
            // Without a user name, the SDK signs in through the login dialog.
            var context = Sdk.Context(server, username: null, password: null);
            var client = context.GetService<IUOLClient>();
            client.Initialize();

            // The callback does nothing, so sign-in has to finish without any click; forms still
            // open are closed only by Answering's one-minute deadline.
            var token = Sdk.Answering(() => context.GetService<IAuthorizationService>().GetAccessToken(), form => { });
            var standards = Sdk.Answering(() => client.GetStandardsAsync().Result, form => { });

            Assert.False(string.IsNullOrEmpty(token));
            Assert.Equal(2, standards.Count);
        }

        [Fact]
        public void PasswordGrantTokensRefreshOnceAndWrongPasswordsFail()
        {
            var context = Sdk.Context(server);
            context.GetService<IUOLClient>().Initialize();
            var oauth = context.GetService<IOAUTHClient>();

            var first = oauth.Authorize(Sdk.ClientId, Sdk.ClientSecret, "demo", "demo");
            // A refresh token is expected to work once: reusing it below throws a WebException.
            var refreshed = oauth.Authorize(Sdk.ClientId, Sdk.ClientSecret, first.RefreshToken);

            Assert.Equal(3600, first.ExpiresIn);
            Assert.False(first.Expired);
            Assert.NotEqual(first.AccessToken, refreshed.AccessToken);
            Assert.Throws<WebException>(() => oauth.Authorize(Sdk.ClientId, Sdk.ClientSecret, first.RefreshToken));

            // Building this context switches the process-wide account to the wrong password.
            var wrong = Sdk.Context(server, "demo", "wrong");
            var exception = Assert.Throws<AuthorizationServiceException>(() => wrong.GetService<IAuthorizationService>().GetAccessToken());
            Assert.IsType<WebException>(exception.InnerException);
        }

        [Fact]
        public void ClientWithoutTokenRefusesToCall()
        {
            // Unlike Sdk.Context, this uses AddIxdelioSdk and sets only the content URL, with no
            // client id, secret or account.
            var context = new Galritra.ServiceProvider.ApplicationContext("IXDELIOTests" + Guid.NewGuid().ToString("N"), "1.0", "GalritraTests");
            Galritra.ClientTools.GalritraClientToolsExtensions.AddGalritraClientTools(context);
            context.Configure<IXDELIOClientOptions>(options => options.ContentServiceUrl = server.BaseUrl + "/api");
            context.AddIxdelioSdk();
            // Clearing the process-wide user name keeps an account left by another test from being
            // used here.
            SDKGlobals.Username = null;

            var exception = Assert.Throws<AggregateException>(() => context.GetService<IUOLClient>().GetStandardsAsync().Result);

            Assert.IsType<IXDELIOClientException>(exception.InnerException);
        }
    }
}
