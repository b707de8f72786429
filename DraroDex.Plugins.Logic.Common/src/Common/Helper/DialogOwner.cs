using System;
using System.Windows;
using System.Windows.Interop;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    /// <summary>
    /// Hands a WPF window to a Windows Forms dialog as its owner. A WPF window is not a
    /// System.Windows.Forms.IWin32Window, so it can't be cast to one; its handle is passed instead.
    /// </summary>
    public sealed class DialogOwner : System.Windows.Forms.IWin32Window
    {
        private DialogOwner(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        /// <summary>The owner for the given window, or null (no owner) when there is none.</summary>
        public static DialogOwner Of(Window window)
        {
            return window == null ? null : new DialogOwner(new WindowInteropHelper(window).Handle);
        }
    }
}
