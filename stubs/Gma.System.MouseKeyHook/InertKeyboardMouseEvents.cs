// Stand-in for Gma.System.MouseKeyHook's hook objects: keeps the subscriptions it is given and
// raises none of them, since no system hook exists on this host (see Hook.cs).
using System;
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    internal sealed class InertKeyboardMouseEvents : IKeyboardMouseEvents
    {
#pragma warning disable 67 // no hook exists, so these are never raised
        public event EventHandler<KeyEventArgsExt> KeyDownExt;
        public event EventHandler<KeyEventArgsExt> KeyUpExt;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseClick;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event EventHandler<MouseEventExtArgs> MouseDownExt;
#pragma warning restore 67

        /// <summary>Drops every subscription, as disposing a real hook unhooks it.</summary>
        public void Dispose()
        {
            KeyDownExt = null;
            KeyUpExt = null;
            MouseMove = null;
            MouseClick = null;
            MouseDown = null;
            MouseUp = null;
            MouseDownExt = null;
        }
    }
}
