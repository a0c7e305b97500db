/*
 * Shows a web search page in a modal form, waits for the page to navigate to a custom hook URI
 * that carries a JSON selection, and then downloads the details for that selection. Show gets an
 * access token, and OpenBrowser builds the search URL and the form. The browser events lead into
 * HandleNavigation, which stores the parsed selection in filterResult and closes the form with OK.
 * After ShowDialog returns, Show reads that field and blocks on the client's download. Without a
 * token, or when the form closes without OK, Show returns the result built from true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using Windows.Foundation;
using IXDELIO.SDK.Authorization;
using Microsoft.Extensions.Options;
using Microsoft.Toolkit.Forms.UI.Controls;
using Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT;
using Newtonsoft.Json;
using Windows.Foundation.Collections;
using Windows.System;
using Galritra.Logging;

namespace IXDELIO.SDK.Controls
{
    class EtimPickerDialog
    {
        private readonly IAuthorizationService authorizationService;
        private readonly IMonitoredExecutionContext monitoredExecutionContext;
        private readonly EtimPickerDialogOptions options;
        private readonly IUOLClient ixdelioClient;
        /// <summary>
        /// Set only by HandleNavigation while the dialog is open, and read by Show once ShowDialog
        /// returns.
        /// </summary>
        private FilterResult filterResult;
        
        public EtimPickerDialog(IMonitoredExecutionContext monitoredExecutionContext, IAuthorizationService authorizationService, IUOLClient ixdelioClient, IOptions<EtimPickerDialogOptions> options)
        {
            using (monitoredExecutionContext.MonitorConstructor<EtimPickerDialog>())
            {
                this.monitoredExecutionContext = monitoredExecutionContext;
                this.authorizationService = authorizationService;
                this.ixdelioClient = ixdelioClient;
                this.options = options.Value;
            }
        }

        public EtimPickerDialogResult Show(IWin32Window owner = null, string caption = null, string query = null, string filters = null)
        {
            using (monitoredExecutionContext.MonitorMethod<EtimPickerDialog>(nameof(Show))
                .WithParameter(nameof(owner), owner).WithParameter(nameof(caption), caption)
                .WithParameter(nameof(query), query).WithParameter(nameof(filters), filters).WithTiming())
            {
                // With no access token, no browser opens and the method falls through to the
                // result built from true.
                var accessToken = authorizationService.GetAccessToken();
                if (accessToken != null)
                {
                    using (var dlg = OpenBrowser(accessToken, owner, caption, query, filters))
                    {
                        // ShowDialog returns OK only after HandleNavigation has caught the hook
                        // URI; closing the window any other way skips the download.
                        if ((owner != null ? dlg.ShowDialog(owner) : dlg.ShowDialog()) == System.Windows.Forms.DialogResult.OK)
                        {
                            // If no selection was parsed, id falls back to an empty string and
                            // type to "interface", and disableFields stays null.
                            var id = filterResult?.Id ?? string.Empty;
                            var type = filterResult?.Type ?? "interface";
                            var disableFields = filterResult?.DisableFields;
                            try
                            {
                                // .Result blocks until the download ends and wraps any failure in
                                // AggregateException; the catch below rethrows the inner exception
                                // so callers see that instead of the wrapper.
                                return new EtimPickerDialogResult(ixdelioClient.DownloadFilterDetailsAsync(id, type, disableFields).Result);
                            } 
                            catch (AggregateException e)
                            {
                                throw e.InnerException;
                            }
                        }
                    }
                }
                return new EtimPickerDialogResult(true);
            }
        }

        /// <summary>
        /// Sizes the form from the working area of the screen that holds the given window. Both
        /// divisions are integer divisions. A 2560×1440 area gives 2560 / 1920 = 1, so the modifier
        /// is 0.9 and the width 2304; 1440 / 1080 = 1, so the modifier is 0.95 and the height 1368.
        /// A screen narrower than 1920 keeps its full width.
        /// </summary>
        private Size GetFormSize(IntPtr handle)
        {
            var workingArea = Screen.FromHandle(handle).WorkingArea;
            double widthModifier = 1.0 - (0.1 * (workingArea.Width / 1920));
            double heightModifier = 1.0 - (0.05 * (workingArea.Height / 1080));
            return new Size((int)(widthModifier * workingArea.Width), (int)(heightModifier * workingArea.Height));
        }

        private Form OpenBrowser(string accessToken, IWin32Window owner, string caption, string query, string filters)
        {
            string searchUrl;
            // The base URL must be present in SDKGlobals.Data under "SearchUrl". If it is missing,
            // the exception escapes Show before any form is created.
            if (!SDKGlobals.Data.TryGetValue("SearchUrl", out searchUrl)) throw new ArgumentNullException("SearchUrl", "No value for SearchUrl provided.");

             // For now, add only the access token (but not the refreshToken to reuse in search)
            var q = !string.IsNullOrEmpty(query) ? "&q=" + query : string.Empty;
            // The query and filter parameters are appended only when non-empty. The hook URL is
            // URL-encoded because it is itself a query value, and its scheme and path match what
            // HandleNavigation checks for.
            var f = !string.IsNullOrEmpty(filters) ? "&filter=" + filters : string.Empty;
            var url = searchUrl + @"?interface=96&interfaceType=JSONGET&interfaceName=" + options.ApplicationName + @"&hookUrl=" + HttpUtility.UrlEncode(@"nl.galritra.ixdelio://requestconceptualcontent")
                + @"&accessToken=" + accessToken + q + f;

            WebViewCompatible browser = new WebViewCompatible { Dock = DockStyle.Fill, Name = @"2BA" };

            // The events that deliver the hook URI depend on the inner control. A WebView reports
            // the custom scheme through UnsupportedUriSchemeIdentified and has its new-window
            // requests redirected; any other control is watched through NavigationStarting.
            if (browser.Controls[0] is WebView webview)
            {
                webview.UnsupportedUriSchemeIdentified += WebView_UnsupportedUriSchemeIdentified;
                webview.NewWindowRequested += WebView_NewWindowRequested;
            }
            else
            {
                browser.NavigationStarting += Browser_NavigationStarting;
            }

            // The default 1600×1280 size applies when no owner is given; with an owner,
            // GetFormSize replaces it.
            var dlg = new Form()
            {
                Name = @"Browser",
                Text = caption ?? String.Empty,
                Icon = Properties.Resources.IXDELIO_logo,
                StartPosition = FormStartPosition.CenterScreen,
                AutoScaleMode = AutoScaleMode.Dpi,
                MinimizeBox = false,
                MaximizeBox = false,
                Width = 1600,
                Height = 1280,
            };

            if (owner != null)
            {
                dlg.Size = GetFormSize(owner.Handle);
            }

            // Navigation starts once the browser is inside the form, and the form is returned
            // without being shown; Show's using block disposes it.
            dlg.Controls.Add(browser);
            browser.Navigate(url);
            return dlg;
        }

      private void WebView_UnsupportedUriSchemeIdentified(object sender, WebViewControlUnsupportedUriSchemeIdentifiedEventArgs e)
        {
            HandleNavigation(sender, e.Uri);
        }

        private void Browser_NavigationStarting(object sender, WebViewControlNavigationStartingEventArgs e)
        {
            HandleNavigation(sender, e.Uri);
        }

        private async void WebView_NewWindowRequested(object sender, WebViewControlNewWindowRequestedEventArgs e)
        {
            // Marking the request handled stops the control from opening its own window; the URI
            // goes to the system's default handler instead.
            e.Handled = true;

            await Launcher.LaunchUriAsync(e.Uri);
        }

        private void HandleNavigation(object sender, Uri uri)
        {
            // The sender must be the browser's inner control: its Parent is the WebViewCompatible
            // and that control's Parent is the form.
            if (!(sender is System.Windows.Forms.Control control) || (uri == null)) return;

            if (uri.Scheme == "nl.galritra.ixdelio" && uri.ToString().Contains(@"://requestconceptualcontent"))
            {
                // Both the custom scheme and the requestconceptualcontent path must match. The
                // selection arrives as JSON in the "json" query parameter.
                filterResult = new FilterResult();
                System.Collections.Specialized.NameValueCollection queryParams = HttpUtility.ParseQueryString(uri.Query);
                filterResult = JsonConvert.DeserializeObject<FilterResult>(queryParams["json"]);
                WebViewCompatible browser = control.Parent as WebViewCompatible;
                // If the parent is not a WebViewCompatible, the parsed selection is kept but the
                // form stays open.
                if (browser == null) 
                    return;
                Form f = (Form)browser.Parent;
                f.Close();
                // Setting OK here is what makes ShowDialog in Show return OK and start the
                // download.
                f.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }
    }
}
