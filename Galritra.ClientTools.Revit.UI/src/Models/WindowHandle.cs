/*
 * Wraps a raw IntPtr window handle in the IWin32Window interface that WinForms uses for owner
 * windows.
 */
using System;
using System.Windows.Forms;

namespace Galritra.ClientTools.Revit.UI.Models
{
    public class WindowHandle : IWin32Window
    {
        public WindowHandle(IntPtr h)
        {
            Handle = h;
        }

        public IntPtr Handle { get; }
    }
}
