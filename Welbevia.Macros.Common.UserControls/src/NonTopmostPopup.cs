using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// A popup that stays in its owner window's z-order instead of above every window, as WPF
    /// popups do: the insert popup of the macro editor must not cover other programs' windows
    /// when the editor's window is behind them.
    /// </summary>
    public class NonTopmostPopup : Popup
    {
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOACTIVATE = 0x0010;
        private const uint SWP_NOOWNERZORDER = 0x0200;
        private const uint SWP_NOSENDCHANGING = 0x0400;

        protected override void OnOpened(EventArgs e)
        {
            // The popup's own window exists once it is open; it is moved out of the topmost band.
            var source = Child == null ? null : PresentationSource.FromVisual(Child) as HwndSource;
            if (source != null && source.Handle != IntPtr.Zero)
            {
                SetWindowPos(source.Handle, HWND_NOTOPMOST, 0, 0, 0, 0,
                    SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE | SWP_NOOWNERZORDER | SWP_NOSENDCHANGING);
            }
            base.OnOpened(e);
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);
    }
}
