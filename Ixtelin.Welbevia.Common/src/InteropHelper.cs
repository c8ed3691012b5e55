using System;
using System.Runtime.InteropServices;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The Windows calls the UI makes directly: the colour picker's screen read (cursor position and a
    /// one-pixel BitBlt) and the reload of the cursor scheme after it changes the cursors.
    /// </summary>
    public static class InteropHelper
    {
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight,
            IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetCursorPos(ref System.Drawing.Point lpPoint);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool SystemParametersInfo(int uiAction, int uiParam, string pvParam, int fWinIni);
    }
}
