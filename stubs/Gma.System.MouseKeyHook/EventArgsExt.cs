// Stand-in for Gma.System.MouseKeyHook's extended event arguments (see Hook.cs).
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    /// <summary>A key event with the hardware scan code the hook reports.</summary>
    public class KeyEventArgsExt : KeyEventArgs
    {
        public KeyEventArgsExt(Keys keyData) : base(keyData)
        {
        }

        public int ScanCode { get; private set; }

        public bool IsExtended { get; private set; }
    }

    /// <summary>A mouse event as the hook reports it.</summary>
    public class MouseEventExtArgs : MouseEventArgs
    {
        public MouseEventExtArgs(MouseButtons buttons, int clicks, int x, int y, int delta)
            : base(buttons, clicks, x, y, delta)
        {
        }
    }
}
