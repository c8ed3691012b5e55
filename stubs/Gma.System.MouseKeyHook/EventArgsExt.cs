// Stand-in for Gma.System.MouseKeyHook's extended event arguments (see Hook.cs).
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    /// <summary>A key event with the hardware scan code and timing the hook reports.</summary>
    public class KeyEventArgsExt : KeyEventArgs
    {
        public KeyEventArgsExt(Keys keyData) : base(keyData)
        {
        }

        public KeyEventArgsExt(Keys keyData, int scanCode, int timestamp, bool isKeyDown, bool isKeyUp, bool isExtended)
            : base(keyData)
        {
            ScanCode = scanCode;
            Timestamp = timestamp;
            IsKeyDown = isKeyDown;
            IsKeyUp = isKeyUp;
            IsExtended = isExtended;
        }

        public int ScanCode { get; private set; }

        public int Timestamp { get; private set; }

        public bool IsKeyDown { get; private set; }

        public bool IsKeyUp { get; private set; }

        public bool IsExtended { get; private set; }
    }

    /// <summary>A mouse event that a handler can mark handled to swallow it.</summary>
    public class MouseEventExtArgs : MouseEventArgs
    {
        public MouseEventExtArgs(MouseButtons buttons, int clicks, int x, int y, int delta)
            : base(buttons, clicks, x, y, delta)
        {
        }

        public bool Handled { get; set; }

        public bool IsMouseButtonDown { get; set; }

        public bool IsMouseButtonUp { get; set; }

        public int Timestamp { get; set; }
    }
}
