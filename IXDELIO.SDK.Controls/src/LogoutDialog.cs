/*
 * Signs the user out by loading a logout page in a small embedded browser window, and it reports
 * success once a page has finished loading. LogoutDialog.OpenBrowser builds the logout URL from
 * the SearchUrl value in SDKGlobals.Data. Browser_NavigationCompleted closes the form with OK when
 * a navigation completes, and Show maps that to a LogoutDialogResult that is not cancelled.
 * LogoutDialogResult has the same shape as the login result.
 */
using System;
using Galritra.Logging;
using Microsoft.Extensions.Options;
using System.Windows.Forms;
using Microsoft.Toolkit.Forms.UI.Controls;
using Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT;
using IXDELIO.SDK.Controls.Properties;

namespace IXDELIO.SDK.Controls
{
    public class LogoutDialogResult : DialogResult
    {
        internal LogoutDialogResult(bool cancelled)
            : base(cancelled)
        {
        }

        internal LogoutDialogResult(string authorizationCode)
            : base(false)
        {
            AuthorizationCode = authorizationCode;
        }

        public string AuthorizationCode { get; }

        public override string ToString()
        {
            return GetStringBuilder()
                .AppendProperty(nameof(AuthorizationCode), AuthorizationCode)
                .ToString();
        }
    }

    internal class LogoutDialog
    {
        private const string Scope = "unifeed openid offline_access apix";

        private readonly string clientId;

        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        public LogoutDialog(IMonitoredExecutionContext monitoredExecutionContext, IOptions<IXDELIOClientOptions> options)
        {
            using (var monitor = monitoredExecutionContext.MonitorConstructor<LogoutDialog>())
            {
                this.monitoredExecutionContext = monitoredExecutionContext;

                clientId = options.Value.ClientId;
            }
        }

        public LogoutDialogResult Show(IWin32Window owner = null, string caption = null)
        {
            using (monitoredExecutionContext.MonitorMethod<LogoutDialog>(nameof(Show))
                .WithParameter(nameof(owner), owner)
                .WithParameter(nameof(caption), caption)
                .WithTiming())
            {
                using (var form = OpenBrowser(caption))
                {
                    var result = owner != null ? form.ShowDialog(owner) : form.ShowDialog();

                    // OK becomes a result that is not cancelled and whose AuthorizationCode is
                    // null; any other dialog result gives a cancelled result.
                    return result == System.Windows.Forms.DialogResult.OK ? new LogoutDialogResult(false) : new LogoutDialogResult(true);
                }
            }
        }

        private Form OpenBrowser(string caption)
        {
            // Without SearchUrl this method throws ArgumentNullException instead of returning a
            // form.
            if (SDKGlobals.Data.TryGetValue("SearchUrl", out var searchUrl))
            {
                // The logout path is appended directly to SearchUrl.
                var logoutUri = new Uri($"{searchUrl}/Account/Logout");

                var webView = new WebViewCompatible
                {
                    Dock = DockStyle.Fill,
                    Name = "2BA"
                };

                webView.NavigationCompleted += Browser_NavigationCompleted;

                var form = new Form
                {
                    Name = "Browser"
                };

                form.Text = caption ?? string.Empty;
                form.Icon = Resources.IXDELIO_logo;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.AutoScaleMode = AutoScaleMode.Dpi;
                form.AutoSize = true;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.TopMost = true;
                // The form starts at 10 by 10 pixels with AutoSize and TopMost set. Navigation
                // begins before Show displays it.
                form.Width = 10;
                form.Height = 10;

                form.Controls.Add(webView);

                webView.Navigate(logoutUri);

                return form;
            }

            throw new ArgumentNullException("SearchUrl", "The needed URI is not available.");
        }

        /// <summary>
        /// Any completed navigation closes the dialog with OK, because the event arguments are
        /// never inspected.
        /// </summary>
        private void Browser_NavigationCompleted(object sender, WebViewControlNavigationCompletedEventArgs e)
        {
            Form form = null;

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
            // Setting OK makes ShowDialog in Show return OK, which yields a result that is not
            // cancelled.
            form.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
