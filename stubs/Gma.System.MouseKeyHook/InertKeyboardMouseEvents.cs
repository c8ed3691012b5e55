// Stand-in for Gma.System.MouseKeyHook's hook objects: keeps the subscriptions it is given and
// raises none of them, since no system hook exists on this host (see Hook.cs).
using System;
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    internal sealed class InertKeyboardMouseEvents : IKeyboardMouseEvents
    {
#pragma warning disable 67 // no hook exists, so these are never raised
        public event KeyEventHandler KeyDown;
        public event KeyPressEventHandler KeyPress;
        public event KeyEventHandler KeyUp;
        public event EventHandler<KeyEventArgsExt> KeyDownExt;
        public event EventHandler<KeyEventArgsExt> KeyUpExt;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseClick;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseWheel;
        public event MouseEventHandler MouseDoubleClick;
        public event EventHandler<MouseEventExtArgs> MouseDownExt;
        public event EventHandler<MouseEventExtArgs> MouseUpExt;
        public event EventHandler<MouseEventExtArgs> MouseMoveExt;
#pragma warning restore 67

        /// <summary>Drops every subscription, as disposing a real hook unhooks it.</summary>
        public void Dispose()
        {
            KeyDown = null;
            KeyPress = null;
            KeyUp = null;
            KeyDownExt = null;
            KeyUpExt = null;
            MouseMove = null;
            MouseClick = null;
            MouseDown = null;
            MouseUp = null;
            MouseWheel = null;
            MouseDoubleClick = null;
            MouseDownExt = null;
            MouseUpExt = null;
            MouseMoveExt = null;
        }
    }
}
