// Stand-in for the event arguments of the WebView controls (the members the IXDELIO dialogs use).
using System;

namespace Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT
{
    /// <summary>
    /// Raised before the browser goes to a URI, for links, redirects and Navigate calls alike.
    /// Setting Cancel stops that navigation.
    /// </summary>
    public sealed class WebViewControlNavigationStartingEventArgs : EventArgs
    {
        public WebViewControlNavigationStartingEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Raised when a page has been loaded (whatever its status) and is shown.
    /// </summary>
    public sealed class WebViewControlNavigationCompletedEventArgs : EventArgs
    {
        public WebViewControlNavigationCompletedEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }

    /// <summary>
    /// Raised when a page opens a link in a new window. Handled keeps the browser from following
    /// the link itself.
    /// </summary>
    public sealed class WebViewControlNewWindowRequestedEventArgs : EventArgs
    {
        public WebViewControlNewWindowRequestedEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// Raised when the browser is sent to a URI whose scheme it cannot load (anything but http and
    /// https); the navigation ends there.
    /// </summary>
    public sealed class WebViewControlUnsupportedUriSchemeIdentifiedEventArgs : EventArgs
    {
        public WebViewControlUnsupportedUriSchemeIdentifiedEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }
}
