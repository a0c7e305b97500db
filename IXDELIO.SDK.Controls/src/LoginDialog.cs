/*
 * Runs an OAuth authorization-code sign-in in an embedded browser and returns the received code.
 * OpenBrowser builds the authorize URL from SDKGlobals settings and the configured client id, and
 * it stores that URL in loginUri. Browser_NavigationCompleted inspects each finished page: it
 * saves a code query value into authorizationCode and closes the form with OK, or it sends the
 * browser back to loginUri when the page is an Account/Login page. Show then turns the dialog
 * result into a result that carries the code or a cancelled one.
 */
using System;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using Galritra.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Toolkit.Forms.UI.Controls;
using IXDELIO.SDK.Controls.Properties;
using Windows.System;
using MessageBox = System.Windows.Forms.MessageBox;

namespace IXDELIO.SDK.Controls
{
    internal class LoginDialog
    {
        private const string Scope = "unifeed openid offline_access apix";

        private readonly string clientId;

        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        /// <summary>
        /// Filled by the navigation handler and read by Show after the form closes.
        /// </summary>
        private string authorizationCode = string.Empty;

        /// <summary>
        /// Kept so the navigation handler can restart the flow at the authorize URL.
        /// </summary>
        private Uri loginUri;

        public LoginDialog(IMonitoredExecutionContext monitoredExecutionContext, IOptions<IXDELIOClientOptions> options)
        {
            using (var monitor = monitoredExecutionContext.MonitorConstructor<LoginDialog>())
            {
                this.monitoredExecutionContext = monitoredExecutionContext;

                clientId = options.Value.ClientId;
            }
        }

        public LoginDialogResult Show(IWin32Window owner = null, string caption = null)
        {
            using (monitoredExecutionContext.MonitorMethod<LoginDialog>(nameof(Show))
                .WithParameter(nameof(owner), owner)
                .WithParameter(nameof(caption), caption)
                .WithTiming())
            {
                using (var form = OpenBrowser(caption))
                {
                    var result = owner != null ? form.ShowDialog(owner) : form.ShowDialog();

                    // If the form closes without the handler setting OK, the result is cancelled
                    // and carries no code.
                    return result == System.Windows.Forms.DialogResult.OK ? new LoginDialogResult(authorizationCode) : new LoginDialogResult(true);
                }
            }
        }

        private Form OpenBrowser(string caption)
        {
            var unformattedUrl = SDKGlobals.AuthenticationRedirectUrl.OriginalString;
            // One trailing slash is removed, so "a/b/" becomes "a/b".
            var redirectUrl = unformattedUrl.EndsWith("/")
                ? unformattedUrl.Substring(0, unformattedUrl.Length - 1)
                : unformattedUrl;

            // Both the AuthorizationServerUrl entry and a non-empty redirect URL are required;
            // otherwise ArgumentNullException is thrown at the end.
            if (SDKGlobals.Data.TryGetValue("AuthorizationServerUrl", out var authorizationServerUrl) &&
                !string.IsNullOrEmpty(redirectUrl))
            {
                // Query values are inserted unencoded, including the space-separated scope.
                loginUri = new Uri($"{authorizationServerUrl}/OAuth/Authorize?response_type=code&client_id={clientId}&redirect_uri={redirectUrl}&scope={Scope}");

                var webView = new WebViewCompatible
                {
                    Dock = DockStyle.Fill,
                    Name = "2BA"
                };

                // Pop-ups go to the system handler only when the inner control is the WebView.
                // NavigationCompleted is wired on the wrapper in either case.
                if (webView.Controls[0] is Microsoft.Toolkit.Forms.UI.Controls.WebView wv)
                {
                    wv.NewWindowRequested += WebView_NewWindowRequested;
                }

                webView.NavigationCompleted += Browser_NavigationCompleted;

                var form = new Form
                {
                    Name = "Browser",
                    Text = caption ?? string.Empty,
                    Icon = Resources.IXDELIO_logo,
                    StartPosition = FormStartPosition.CenterScreen,
                    AutoScaleMode = AutoScaleMode.Dpi,
                    AutoSize = true,
                    MinimizeBox = false,
                    MaximizeBox = false,
                    TopMost = true,
                    Width = 1024,
                    Height = 1024
                };

                form.Controls.Add(webView);

                webView.Navigate(loginUri);

                return form;
            }

            throw new ArgumentNullException("AuthorizationServerUrl or RedirectUrl", "One of the needed URIs is not available.");
        }

        private async void WebView_NewWindowRequested(object sender, Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT.WebViewControlNewWindowRequestedEventArgs e)
        {
            // Mark event as Handled in order for WebBrowser to not open a separate Window of its own.
            e.Handled = true;

            await Launcher.LaunchUriAsync(e.Uri);
        }

        private void Browser_NavigationCompleted(object sender, Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT.WebViewControlNavigationCompletedEventArgs e)
        {
            var querystring = HttpUtility.ParseQueryString(e.Uri.Query);
            Form form = null;

            // The key comparison is exact and case-sensitive, so only a parameter named exactly
            // code ends the dialog.
            if (querystring.AllKeys.Any(key => string.Equals(key, "code")))
            {
                authorizationCode = querystring["code"];

                if (sender is Control control)
                {
                    if (!(control.Parent is WebViewCompatible webView))
                    {
                        return;
                    }

                    // The form is reached through the parent chain: browser control, then
                    // WebViewCompatible, then form.
                    form = (Form)webView.Parent;
                }

                form.Close();
                // Show maps this OK to a result that carries the stored code.
                form.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                // When the browser lands on an Account/Login page, in any letter case, it is sent
                // back to the authorize URL so that sign-in continues through the code flow.
                if (e.Uri.ToString().EndsWith("Account/Login", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (sender is Control control)
                    {
                        if (control.Parent is WebViewCompatible webView)
                        {
                            webView.Navigate(loginUri);
                        }
                    }
                }
            }
        }
    }
}
