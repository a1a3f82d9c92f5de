using System;
using System.Windows.Forms;

namespace TellaNor
{
    /// <summary>
    /// Reports every key pressed or released in the program's windows from creation until
    /// unhook(), through a process-wide message filter. A key whose handler sets e.Handled is
    /// swallowed. scancode is the PC set-1 scan code, E0 (extended) keys at scan code + 256;
    /// flags are those of a low-level hook (1 = extended, 0x80 = key up).
    /// </summary>
    public class globalKeyboardHook : IMessageFilter
    {
        public delegate void PattiKeyEventHandler(object sender, KeyEventArgs e, int scancode, int flags, int dwExtraInfo);

        public event PattiKeyEventHandler PattiKeyDown;
        public event PattiKeyEventHandler PattiKeyUp;

        const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;

        // Under X11 the message carries the X keycode: evdev code + 8. Evdev numbers keys by
        // their set-1 scan code up to 88; these are the E0 keys (and Num Lock, which Windows
        // reports as E0 45), evdev code → scan code + 256.
        static readonly int[,] x11extended = {
            { 69, 0x145 }, { 96, 0x11C }, { 97, 0x11D }, { 98, 0x135 }, { 99, 0x137 }, { 100, 0x138 },
            { 102, 0x147 }, { 103, 0x148 }, { 104, 0x149 }, { 105, 0x14B }, { 106, 0x14D }, { 107, 0x14F },
            { 108, 0x150 }, { 109, 0x151 }, { 110, 0x152 }, { 111, 0x153 }, { 119, 0x45 },
            { 125, 0x15B }, { 126, 0x15C }, { 127, 0x15D } };

        public globalKeyboardHook()
        {
            Application.AddMessageFilter(this);
        }

        public void unhook()
        {
            Application.RemoveMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            bool up = m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP;
            if (!up && m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN) return false;
            // lParam bits 16-23: scan code (Windows) or X keycode; bit 24: extended key (Windows)
            int scancode = (int)((long)m.LParam >> 16) & 0x1FF;
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                int code = (scancode & 0xFF) - 8;
                scancode = code > 88 ? 0x1FF : code; // 0x1FF: no table entry, the handlers reject it
                for (int i = 0; i < x11extended.GetLength(0); i++)
                    if (x11extended[i, 0] == code) scancode = x11extended[i, 1];
            }
            KeyEventArgs e = new KeyEventArgs((Keys)(int)(long)m.WParam | Control.ModifierKeys);
            PattiKeyEventHandler handler = up ? PattiKeyUp : PattiKeyDown;
            if (handler != null) handler(this, e, scancode, (scancode >> 8) | (up ? 0x80 : 0), 0);
            return e.Handled;
        }
    }
}
