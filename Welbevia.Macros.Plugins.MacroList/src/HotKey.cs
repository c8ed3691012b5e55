/*
 * Registers system-wide key combinations through the Win32 RegisterHotKey call and sends the
 * resulting WM_HOTKEY messages back to the matching instance. Register turns the stored scancode
 * and modifier flags into a virtual key and a modifier mask, derives Id from them, and records the
 * instance in a static map keyed by Id. The first registration hooks one static filter on the WPF
 * thread dispatcher, which looks up wParam in that map and invokes Action. Unregister and Dispose
 * drop the map entry and release the hotkey.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Plugins.MacroList
{
    public class HotKey : IDisposable
    {
        private const int WmHotKey = 0x0312;

        /// <summary>
        /// Created lazily and shared by every instance; maps each registered Id to the instance
        /// whose Action runs.
        /// </summary>
        private static Dictionary<int, HotKey> _dictHotKeyToCalBackProc;

        private bool _disposed;

        public int KeyCode { get; private set; }

        public int Modifier { get; private set; }

        public Action<HotKey> Action { get; private set; }

        public int Id { get; set; }

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vlc);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);



        public HotKey(int keyCode, int modifier, Action<HotKey> action, bool register = true)
        {
            KeyCode = keyCode;
            Modifier = modifier;
            Action = action;
            if (register)
                Register();
        }

        public bool Register()
        {
            int vlcKeyCode = RzKeyConverter.ScancodeToVK(KeyCode);

            KeyModifier keyModifierInternal = KeyModifier.NoRepeat;

            if (RzKeyConverter.IsRzShift(Modifier))
                keyModifierInternal |= KeyModifier.Shift;
            if (RzKeyConverter.IsRzCtrl(Modifier))
                keyModifierInternal |= KeyModifier.Ctrl;
            if (RzKeyConverter.IsRzAlt(Modifier))
                keyModifierInternal |= KeyModifier.Alt;

            // Places the mask above the low 16 bits. For example, virtual key 0x41 with a mask of
            // 2 gives 0x20041, the same value WM_HOTKEY later carries in wParam.
            Id = vlcKeyCode + ((int)keyModifierInternal * 0x10000);

            // register Hotkey
            bool result = RegisterHotKey(IntPtr.Zero, Id, (uint)keyModifierInternal, (uint)vlcKeyCode);
            if (_dictHotKeyToCalBackProc == null)
            {
                _dictHotKeyToCalBackProc = new Dictionary<int, HotKey>();
                ComponentDispatcher.ThreadFilterMessage += ComponentDispatcherThreadFilterMessage;
            }

            // When an entry with this Id already exists, the earlier instance stays mapped.
            if (!_dictHotKeyToCalBackProc.ContainsKey(Id))
            {
                _dictHotKeyToCalBackProc.Add(Id, this);
            }

            return result;
        }

        public void Unregister()
        {
            if (_dictHotKeyToCalBackProc != null)
            {
                if (_dictHotKeyToCalBackProc.TryGetValue(Id, out HotKey _))
                {
                    _dictHotKeyToCalBackProc.Remove(Id);
                    UnregisterHotKey(IntPtr.Zero, Id);
                }
            }
        }
        private static void ComponentDispatcherThreadFilterMessage(ref MSG msg, ref bool handled)
        {
            if (!handled)
                if (msg.message == WmHotKey)
                    if (_dictHotKeyToCalBackProc.TryGetValue((int)msg.wParam, out HotKey hotKey))
                    {
                        if (hotKey.Action != null)
                            if (hotKey.Modifier == RzKeyConverter.GetRzModifierInternal(hotKey.Modifier))
                                hotKey.Action.Invoke(hotKey);
                        // Marks the message handled whenever its Id is mapped, even when Action is
                        // null or the modifier check skips the call.
                        handled = true;
                    }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                    Unregister();

                _disposed = true;
            }
        }
    }
}
