// Stand-in for Gma.System.MouseKeyHook's event interfaces (see Hook.cs: nothing is raised here).
using System;
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    /// <summary>
    /// The library's interface also has KeyDown, KeyUp and KeyPress; this stub leaves them out.
    /// </summary>
    public interface IKeyboardEvents
    {
        event EventHandler<KeyEventArgsExt> KeyDownExt;
        event EventHandler<KeyEventArgsExt> KeyUpExt;
    }

    public interface IMouseEvents
    {
        event MouseEventHandler MouseMove;
        event MouseEventHandler MouseClick;
        event MouseEventHandler MouseDown;
        event MouseEventHandler MouseUp;
        event EventHandler<MouseEventExtArgs> MouseDownExt;
    }

    public interface IKeyboardMouseEvents : IKeyboardEvents, IMouseEvents, IDisposable
    {
    }
}
