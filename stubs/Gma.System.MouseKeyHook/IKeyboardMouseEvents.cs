// Stand-in for Gma.System.MouseKeyHook's event interfaces (see Hook.cs: nothing is raised here).
using System;
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    public interface IKeyboardEvents
    {
        event KeyEventHandler KeyDown;
        event KeyPressEventHandler KeyPress;
        event KeyEventHandler KeyUp;
        event EventHandler<KeyEventArgsExt> KeyDownExt;
        event EventHandler<KeyEventArgsExt> KeyUpExt;
    }

    public interface IMouseEvents
    {
        event MouseEventHandler MouseMove;
        event MouseEventHandler MouseClick;
        event MouseEventHandler MouseDown;
        event MouseEventHandler MouseUp;
        event MouseEventHandler MouseWheel;
        event MouseEventHandler MouseDoubleClick;
        event EventHandler<MouseEventExtArgs> MouseDownExt;
        event EventHandler<MouseEventExtArgs> MouseUpExt;
        event EventHandler<MouseEventExtArgs> MouseMoveExt;
    }

    public interface IKeyboardMouseEvents : IKeyboardEvents, IMouseEvents, IDisposable
    {
    }
}
