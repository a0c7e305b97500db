using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Galritra.ClientTools;
using Galritra.ServiceProvider;
using IXDELIO.SDK.Controls;
using Microsoft.Extensions.DependencyInjection;
using ApplicationContext = Galritra.ServiceProvider.ApplicationContext;
using Timer = System.Windows.Forms.Timer;

namespace IXDELIO.SDK.Tests
{
    /// <summary>
    /// Joins the SDK as a host program does (client tools, options, the dialogs' registration) and
    /// answers its dialogs in-process.
    /// </summary>
    internal static class Sdk
    {
        public const string ClientId = "ixdelio-tests";
        public const string ClientSecret = "test-secret";

        /// <summary>
        /// A context with the SDK and its dialogs, pointed at the test server. With a user name the
        /// SDK signs in by the password grant; without, by the login dialog.
        /// </summary>
        public static ApplicationContext Context(ContentServerFixture server, string username = "demo", string password = "demo")
        {
            var context = new ApplicationContext("IXDELIOTests" + Guid.NewGuid().ToString("N"), "1.0", "GalritraTests");
            context.AddGalritraClientTools();
            context.Configure<IXDELIOClientOptions>(options =>
            {
                options.ClientId = ClientId;
                options.ClientSecret = ClientSecret;
                options.ContentServiceUrl = server.BaseUrl + "/api";
                options.DataServiceUrl = server.BaseUrl + "/api";
                options.ValidationFunctionUrl = server.BaseUrl + "/api";
                options.AuthenticationRedirectUrl = server.BaseUrl + "/signin-callback";
                options.Username = username;
                options.Password = password;
            });
            context.AddIxdelioSdkControls();

            // SDKGlobals are process-wide; the account belongs to the context made last.
            SDKGlobals.Username = username;
            SDKGlobals.Password = password;
            return context;
        }

        /// <summary>
        /// Runs a call that opens modal forms; a WinForms timer offers every open form to the answer
        /// until the call returns. Forms still open after a minute are closed.
        /// </summary>
        public static T Answering<T>(Func<T> show, Action<Form> answer)
        {
            var deadline = DateTime.UtcNow.AddSeconds(60);
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (DateTime.UtcNow > deadline)
                        {
                            form.Close();
                        }
                        else
                        {
                            answer(form);
                        }
                    }
                };
                timer.Start();
                return show();
            }
        }

        /// <summary>
        /// The links of the page the browser of a dialog shows.
        /// </summary>
        public static List<Button> Links(Control control)
        {
            var links = control.Controls.OfType<Button>().ToList();
            links.AddRange(control.Controls.Cast<Control>().SelectMany(Links));
            return links;
        }
    }
}
