// Example: signs in with the login dialog, picks products in the ETIM picker, opens the edit
// dialog on them and logs out, against the IXDELIO service (by default the content server stand-in
// on 127.0.0.1:5080). Usage: SdkDialogs.exe [service address]
using System;
using System.Linq;
using System.Windows.Forms;
using Galritra.ClientTools;
using IXDELIO.SDK;
using IXDELIO.SDK.Authorization;
using IXDELIO.SDK.Controls;
using Microsoft.Extensions.DependencyInjection;

namespace SdkDialogs
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms dialogs must run on a single-threaded apartment thread, which this
        /// attribute gives the main thread.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            var service = (args.Length > 0 ? args[0] : IXDELIOClientOptions.DefaultServiceUrl).TrimEnd('/');
            Application.EnableVisualStyles();

            var context = new Galritra.ServiceProvider.ApplicationContext("IXDELIO SDK example", "1.0", "Galritra");
            context.AddGalritraClientTools();
            // All four addresses come from the one base address, so an address given on the
            // command line reaches every route. The sign-in and search addresses stay unset, so
            // the client uses those the service reports.
            context.Configure<IXDELIOClientOptions>(options =>
            {
                options.ClientId = "sdk-dialogs-example";
                options.ClientSecret = "sdk-dialogs-example";
                options.ContentServiceUrl = service + "/api";
                options.DataServiceUrl = service + "/api";
                options.ValidationFunctionUrl = service + "/api";
                options.AuthenticationRedirectUrl = service + "/signin-callback";
            });
            context.AddIxdelioSdkControls();

            context.GetService<IUOLClient>().Initialize();
            // A null token counts as a cancelled sign-in, and the program exits with code 1
            // without logging out.
            if (context.GetService<IAuthorizationService>().GetAccessToken() == null)
            {
                Console.WriteLine("Sign-in cancelled.");
                return 1;
            }

            Console.WriteLine("Signed in.");
            var controls = context.GetService<IUOLClientControls>();
            var picked = controls.ShowEtimClassPickerDialog("Pick products");
            // Cancelling the picker also exits with 1 and skips the logout below.
            if (picked.Cancelled)
            {
                Console.WriteLine("Picker cancelled.");
                return 1;
            }

            Print("Picked", picked.CADFilterResult);
            // The edit dialog receives the picked result as a one-element array. If the edit is
            // cancelled, only the printing is skipped; logout still runs and the exit code is 0.
            var edited = controls.ShowIXDELIOEditDialog(new[] { picked.CADFilterResult }, "Edit the selection");
            if (!edited.Cancelled)
            {
                Print("Edited", edited.CADFilterResult);
            }

            controls.Logout();
            Console.WriteLine("Signed out.");
            return 0;
        }

        /// <summary>
        /// Prints a count line such as "Picked: 2 product(s)", then one indented line per product
        /// showing its codes and how many properties it has.
        /// </summary>
        private static void Print(string title, IXDELIO.Models.CADFilterResult result)
        {
            Console.WriteLine($"{title}: {result.CADProducts.Count()} product(s)");
            foreach (var product in result.CADProducts)
            {
                Console.WriteLine($"  {product.ProductId} {product.Name} ({product.EtimClassCode}, {product.ModellingClassCode}, {product.Properties.Count()} properties)");
            }
        }
    }
}
