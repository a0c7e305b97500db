// Stand-in for the WinForms WebView controls: a plain browser that fetches pages over HTTP and
// shows their title, their text and their links as buttons. Following a link, a redirect or a
// Navigate call raises NavigationStarting (cancellable); a URI whose scheme is not http or https
// raises UnsupportedUriSchemeIdentified and ends the navigation; a loaded page raises
// NavigationCompleted. Events are raised by the WebView (the child of WebViewCompatible) on the UI
// thread, and only once the control is shown: a Navigate call before that waits for it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT;

namespace Microsoft.Toolkit.Forms.UI.Controls
{
    public class WebView : Control
    {
        private const int MaximumRedirects = 20;

        private static readonly Regex TitlePattern = new Regex(@"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex BodyPattern = new Regex(@"<body[^>]*>(.*)</body>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex LinkPattern = new Regex(@"<a\s([^>]*)>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex HrefPattern = new Regex(@"href\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
        private static readonly Regex BlankTargetPattern = new Regex(@"target\s*=\s*[""']?_blank", RegexOptions.IgnoreCase);
        /// <summary>
        /// Script, style and head content is cut out before display, so a page's JavaScript never
        /// runs here, while the real control runs it in its browser engine.
        /// </summary>
        private static readonly Regex SkippedPattern = new Regex(@"<(script|style|head)[^>]*>.*?</\1>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex TagPattern = new Regex(@"<[^>]+>", RegexOptions.Singleline);
        private static readonly Regex SpacePattern = new Regex(@"[ \t\r\n]+");

        private readonly CookieContainer cookies = new CookieContainer();
        private readonly Label textLabel;
        private readonly FlowLayoutPanel linkPanel;
        private Uri pendingUri;

        /// <summary>
        /// Counts navigations, so a page that arrives after a newer navigation started is dropped.
        /// </summary>
        private int navigationNumber;

        public WebView()
        {
            linkPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            textLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 120, Padding = new Padding(6) };
            Controls.Add(linkPanel);
            Controls.Add(textLabel);
        }

        public event EventHandler<WebViewControlNavigationStartingEventArgs> NavigationStarting;

        public event EventHandler<WebViewControlNavigationCompletedEventArgs> NavigationCompleted;

        public event EventHandler<WebViewControlNewWindowRequestedEventArgs> NewWindowRequested;

        public event EventHandler<WebViewControlUnsupportedUriSchemeIdentifiedEventArgs> UnsupportedUriSchemeIdentified;

        public void Navigate(string source)
        {
            Navigate(new Uri(source, UriKind.Absolute));
        }

        public void Navigate(Uri source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (!IsHandleCreated)
            {
                pendingUri = source;
                return;
            }

            BeginInvoke(new Action(() => Go(source, 0)));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (pendingUri != null)
            {
                var uri = pendingUri;
                pendingUri = null;
                // Posted, so the navigation starts once the form is shown and its message loop runs.
                BeginInvoke(new Action(() => Go(uri, 0)));
            }
        }

        private void Go(Uri uri, int redirects)
        {
            var starting = new WebViewControlNavigationStartingEventArgs(uri);
            NavigationStarting?.Invoke(this, starting);
            if (starting.Cancel || IsDisposed)
            {
                return;
            }

            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                UnsupportedUriSchemeIdentified?.Invoke(this, new WebViewControlUnsupportedUriSchemeIdentifiedEventArgs(uri));
                return;
            }

            var number = ++navigationNumber;
            Task.Run(() => Fetch(uri)).ContinueWith(task =>
            {
                if (IsDisposed || !IsHandleCreated)
                {
                    return;
                }

                try
                {
                    BeginInvoke(new Action(() =>
                    {
                        if (number != navigationNumber || IsDisposed)
                        {
                            return;
                        }

                        var page = task.Result;
                        if (page.Location != null && redirects < MaximumRedirects)
                        {
                            Go(page.Location, redirects + 1);
                            return;
                        }

                        Show(uri, page);
                    }));
                }
                catch (InvalidOperationException)
                {
                    // The control went away while the page was loading.
                }
            });
        }

        private Page Fetch(Uri uri)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(uri);
                request.AllowAutoRedirect = false;
                request.CookieContainer = cookies;
                // Every request carries this fixed user agent, not the one the real control's
                // browser engine sends.
                request.UserAgent = "WebView";
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse errorResponse)
                {
                    response = errorResponse;
                }

                using (response)
                {
                    var status = (int)response.StatusCode;
                    var location = response.Headers[HttpResponseHeader.Location];
                    if (status >= 300 && status < 400 && !string.IsNullOrEmpty(location))
                    {
                        return new Page { Location = new Uri(uri, location) };
                    }

                    // The body is always decoded as UTF-8, whatever charset the response names;
                    // the real control's browser engine honours the named charset.
                    using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        return new Page { Status = status, Html = reader.ReadToEnd() };
                    }
                }
            }
            catch (Exception ex)
            {
                // A request that fails without any HTTP response still yields a page here, and
                // Show then raises NavigationCompleted as it does for any other page. The real
                // event arguments report such a failure through IsSuccess and WebErrorStatus,
                // which this stub's arguments lack.
                return new Page { Html = "<title>Page not available</title>" + HttpUtility.HtmlEncode(ex.Message) };
            }
        }

        private void Show(Uri uri, Page page)
        {
            var html = page.Html ?? string.Empty;
            var title = TitlePattern.Match(html);
            var documentTitle = title.Success ? Text(title.Groups[1].Value) : uri.ToString();

            var body = BodyPattern.Match(html);
            var content = SkippedPattern.Replace(body.Success ? body.Groups[1].Value : html, string.Empty);

            var links = new List<Control>();
            foreach (Match link in LinkPattern.Matches(content))
            {
                var href = HrefPattern.Match(link.Groups[1].Value);
                if (!href.Success)
                {
                    continue;
                }

                var target = HttpUtility.HtmlDecode(href.Groups[1].Success ? href.Groups[1].Value : href.Groups[2].Success ? href.Groups[2].Value : href.Groups[3].Value);
                if (!Uri.TryCreate(uri, target, out var linkUri))
                {
                    continue;
                }

                var newWindow = BlankTargetPattern.IsMatch(link.Groups[1].Value);
                var text = Text(link.Groups[2].Value);
                var button = new Button { Text = text.Length == 0 ? linkUri.ToString() : text, AutoSize = true, Tag = linkUri, FlatStyle = FlatStyle.Flat, ForeColor = Color.Blue };
                button.Click += (sender, e) => FollowLink(linkUri, newWindow);
                links.Add(button);
            }

            var status = page.Status >= 400 ? $" ({page.Status})" : string.Empty;
            textLabel.Text = documentTitle + status + Environment.NewLine + Text(LinkPattern.Replace(content, string.Empty));
            linkPanel.SuspendLayout();
            foreach (Control old in linkPanel.Controls)
            {
                old.Dispose();
            }

            linkPanel.Controls.Clear();
            linkPanel.Controls.AddRange(links.ToArray());
            linkPanel.ResumeLayout();

            NavigationCompleted?.Invoke(this, new WebViewControlNavigationCompletedEventArgs(uri));
        }

        private void FollowLink(Uri uri, bool newWindow)
        {
            if (newWindow)
            {
                var args = new WebViewControlNewWindowRequestedEventArgs(uri);
                NewWindowRequested?.Invoke(this, args);
                if (args.Handled)
                {
                    return;
                }
            }

            Go(uri, 0);
        }

        private static string Text(string html)
        {
            return SpacePattern.Replace(HttpUtility.HtmlDecode(TagPattern.Replace(html, " ")), " ").Trim();
        }

        private sealed class Page
        {
            public Uri Location { get; set; }

            public int Status { get; set; }

            public string Html { get; set; }
        }
    }

    /// <summary>
    /// The browser control a form hosts. It always holds one <see cref="WebView" /> as its child,
    /// which does the work and raises the navigation events, with itself as sender.
    /// </summary>
    public class WebViewCompatible : Control
    {
        private readonly WebView view;

        public WebViewCompatible()
        {
            view = new WebView { Dock = DockStyle.Fill };
            view.NavigationStarting += (sender, e) => NavigationStarting?.Invoke(sender, e);
            view.NavigationCompleted += (sender, e) => NavigationCompleted?.Invoke(sender, e);
            Controls.Add(view);
        }

        public event EventHandler<WebViewControlNavigationStartingEventArgs> NavigationStarting;

        public event EventHandler<WebViewControlNavigationCompletedEventArgs> NavigationCompleted;

        public void Navigate(Uri source)
        {
            view.Navigate(source);
        }

        public void Navigate(string source)
        {
            view.Navigate(source);
        }
    }
}
