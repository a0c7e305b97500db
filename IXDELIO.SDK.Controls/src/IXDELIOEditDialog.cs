/*
 * Uploads a CAD filter result, opens the returned object in an embedded browser page, and
 * downloads the edited filter details once the page hands control back. Show uploads only the
 * first filter, builds a modal form through OpenBrowser and waits on it. The navigation handlers
 * watch for the custom hook URI, parse its json query value into the filterResult field and close
 * the form with OK. Show then reads that field to request the filter details. A missing access
 * token, an upload error or any dialog result other than OK ends in a cancelled result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using Galritra.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Toolkit.Forms.UI.Controls;
using Newtonsoft.Json;
using IXDELIO.Models;
using IXDELIO.SDK.Authorization;
using IXDELIO.SDK.Controls.Properties;
using Windows.System;
using Size = System.Drawing.Size;

namespace IXDELIO.SDK.Controls
{
    internal class IXDELIOEditDialog
    {
        private readonly IAuthorizationService authorizationService;

        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        private readonly IXDELIOEditDialogOptions options;

        private readonly IUOLClient ixdelioClient;

        /// <summary>
        /// Written by HandleNavigation while the dialog is open and read by Show after ShowDialog
        /// returns. It is null when the hook never fired, and Show then falls back to defaults.
        /// </summary>
        private FilterResult filterResult;

        public IXDELIOEditDialog(IMonitoredExecutionContext monitoredExecutionContext, IAuthorizationService authorizationService, IUOLClient ixdelioClient, IOptions<IXDELIOEditDialogOptions> options)
        {
            using (var monitor = monitoredExecutionContext.MonitorConstructor<IXDELIOEditDialog>())
            {
                this.monitoredExecutionContext = monitoredExecutionContext;
                this.authorizationService = authorizationService;
                this.ixdelioClient = ixdelioClient;

                this.options = options.Value;
            }
        }

        public IXDELIOEditDialogResult Show(IEnumerable<CADFilterResult> filters, IWin32Window owner = null, string caption = null)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOEditDialog>(nameof(Show))
                .WithParameter(nameof(filters), filters)
                .WithParameter(nameof(owner), owner)
                .WithParameter(nameof(caption), caption)
                .WithTiming())
            {
                var accessToken = authorizationService.GetAccessToken();

                // Without an access token the whole body is skipped and a cancelled result is
                // returned.
                if (accessToken != null)
                {
                    // Both null and an empty sequence raise ArgumentNullException. Count and First
                    // each enumerate filters, so a lazy sequence runs more than once.
                    if (filters == null || filters.Count() == 0)
                    {
                        throw new ArgumentNullException(nameof(filters), "No filters provided.");
                    }

                    var firstFilter = filters.First();

                    // Blocks on the async upload. The response is either a message prefixed with
                    // "ERROR: " or a value that OpenBrowser receives as the interfaceObjectId.
                    var responseString = ixdelioClient.UploadCADFilterResultAsync(firstFilter).Result;

                    if (responseString.StartsWith("ERROR: "))
                    {
                        // The prefix is stripped before the text is shown, and control then falls
                        // through to the cancelled result.
                        MessageBox.Show(responseString.Replace("ERROR: ", string.Empty));
                    }
                    else
                    {
                        using (var form = OpenBrowser(accessToken, owner, caption, responseString))
                        {
                            // OK comes only from HandleNavigation seeing the hook URI, so closing
                            // the window any other way returns a cancelled result.
                            if ((owner != null ? form.ShowDialog(owner) : form.ShowDialog()) == System.Windows.Forms.DialogResult.OK)
                            {
                                // These are the defaults when no hook data arrived: an empty id
                                // and the type "interface", while disabledFields stays null.
                                var filterId = filterResult?.Id ?? string.Empty;
                                var filterType = filterResult?.Type ?? "interface";
                                var disabledFields = filterResult?.DisableFields;

                                try
                                {
                                    var cadFilterResult = ixdelioClient.DownloadFilterDetailsAsync(
                                        filterId,
                                        filterType,
                                        disabledFields).Result;

                                    return (new IXDELIOEditDialogResult(cadFilterResult));
                                }
                                catch (AggregateException ae)
                                {
                                    // Blocking on .Result wraps failures in AggregateException,
                                    // and rethrowing the inner exception hands callers the
                                    // original exception type.
                                    throw ae.InnerException;
                                }
                            }
                        }
                    }
                }

                return (new IXDELIOEditDialogResult(true));
            }
        }

        /// <summary>
        /// Scales the owner's screen work area down. For a 1920x1040 work area, Width/1920 is 1 in
        /// integer division, so widthFactor = 0.9 and heightFactor = 1 - 0.05 * (1920/1080 = 1) =
        /// 0.95, giving 1728x988. A 1600-wide area gives widthFactor 1 but still heightFactor 0.95.
        /// </summary>
        private Size GetFormSize(IntPtr handle)
        {
            var workArea = Screen.FromHandle(handle).WorkingArea;
            var widthFactor = 1d - 0.1 * (workArea.Width / 1920);
            var heightFactor = 1d - 0.05 * (workArea.Width / 1080);

            return (new Size((int)(widthFactor * workArea.Width), (int)(heightFactor * workArea.Height)));
        }

        private Form OpenBrowser(string accessToken, IWin32Window owner, string caption, string filterId)
        {
            // SearchUrl must already be in SDKGlobals.Data. Without it no form is created and Show
            // propagates the exception.
            if (!SDKGlobals.Data.TryGetValue("SearchUrl", out var searchUrl))
            {
                throw new ArgumentNullException("SearchUrl", "No value for SearchUrl provided.");
            }

            // Only the hook URL is URL-encoded here. The access token and the upload response are
            // inserted as they are.
            var interfaceUri = $"{searchUrl}?interface=32&interfaceType=JSONGET&interfaceName=" +
                               $"{options.ApplicationName}" +
                               $"&hookUrl={HttpUtility.UrlEncode("nl.galritra.ixdelio://requestconceptualcontent")}" +
                               $"&accessToken={accessToken}&interfaceObjectId={filterId}";

            var webView = new WebViewCompatible
            {
                Dock = DockStyle.Fill,
                Name = "2BA"
            };

            // WebViewCompatible hosts one of two browser controls. When its first child is the
            // WebView, the hook scheme surfaces through UnsupportedUriSchemeIdentified and pop-ups
            // through NewWindowRequested; otherwise the wrapper's NavigationStarting catches the
            // hook.
            if (webView.Controls[0] is Microsoft.Toolkit.Forms.UI.Controls.WebView wv)
            {
                wv.UnsupportedUriSchemeIdentified += WebView_UnsupportedUriSchemeIdentified;
                wv.NewWindowRequested += WebView_NewWindowRequested;
            }
            else
            {
                webView.NavigationStarting += Browser_NavigationStarting;
            }

            var form = new Form
            {
                Name = "Browser",
                Text = caption ?? string.Empty,
                Icon = Resources.IXDELIO_logo,
                StartPosition = FormStartPosition.CenterScreen,
                AutoScaleMode = AutoScaleMode.Dpi,
                MinimizeBox = false,
                MaximizeBox = false,
                Width = 1600,
                Height = 1280
            };

            if (owner != null)
            {
                // Without an owner the form keeps the fixed 1600x1280 size from the initializer.
                form.Size = GetFormSize(owner.Handle);
            }

            form.Controls.Add(webView);

            // Navigation starts before the form is shown. The form is returned hidden, and
            // ShowDialog in Show displays it.
            webView.Navigate(interfaceUri);

            return form;
        }

        private void WebView_UnsupportedUriSchemeIdentified(object sender, Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT.WebViewControlUnsupportedUriSchemeIdentifiedEventArgs e)
        {
            HandleNavigation(sender, e.Uri);
        }

        private void Browser_NavigationStarting(object sender, Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT.WebViewControlNavigationStartingEventArgs e)
        {
            HandleNavigation(sender, e.Uri);
        }

        /// <summary>
        /// Cancels the in-browser pop-up and opens its URI through the operating system's default
        /// handler instead.
        /// </summary>
        private async void WebView_NewWindowRequested(object sender, Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT.WebViewControlNewWindowRequestedEventArgs e)
        {
            // Mark event as Handled in order for WebBrowser to not open a separate Window of its own.
            e.Handled = true;

            await Launcher.LaunchUriAsync(e.Uri);
        }

        /// <summary>
        /// Both navigation events use this handler. It ignores senders that are not controls and
        /// null URIs.
        /// </summary>
        private void HandleNavigation(object sender, Uri uri)
        {
            if (!(sender is Control control) || uri == null)
            {
                return;
            }

            // Only the custom hook scheme with the requestconceptualcontent path is acted on, and
            // every other navigation passes through untouched.
            if (uri.Scheme == "nl.galritra.ixdelio" && uri.ToString().Contains("://requestconceptualcontent"))
            {
                filterResult = new FilterResult();

                var values = HttpUtility.ParseQueryString(uri.Query);

                // The json query parameter carries the Id, Type and DisableFields that Show later
                // sends to DownloadFilterDetailsAsync.
                filterResult = JsonConvert.DeserializeObject<FilterResult>(values["json"]);

                // The sender must be the inner browser control, whose parent is the
                // WebViewCompatible, whose parent is the form. Otherwise the parsed data is kept
                // but the dialog stays open.
                if (!(control.Parent is WebViewCompatible webView))
                {
                    return;
                }

                var form = (Form)webView.Parent;
                form.Close();
                // Setting OK makes ShowDialog in Show return OK, which triggers the download.
                form.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }
    }
}
