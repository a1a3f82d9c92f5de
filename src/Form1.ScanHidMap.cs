using System;
using System.Diagnostics;

namespace TellaNor
{
    public partial class Form1
    {
        /// <summary>
        /// Fills the keystroke tables. scantohid and scantochar are indexed by the PC set-1 scan
        /// code, with E0 (extended) keys at scan code + 128. hidtoscan gives the scan code as the
        /// keyboard hook reports it, extended keys at scan code + 256, so the readers' fold by 128
        /// lands on the same index. hidtoascii holds the character of a HID code, and at
        /// SHIFT_OFFSET + code the character with shift held; -1 where there is none.
        /// </summary>
        private void FillScanHidMap()
        {
            for (int i = 0; i < hidtoascii.Length; i++) hidtoascii[i] = -1;

            ScanKey(0x01, 0x29, "Esc");
            ScanKey(0x02, 0x1E, "1", '1', '!');
            ScanKey(0x03, 0x1F, "2", '2', '@');
            ScanKey(0x04, 0x20, "3", '3', '#');
            ScanKey(0x05, 0x21, "4", '4', '$');
            ScanKey(0x06, 0x22, "5", '5', '%');
            ScanKey(0x07, 0x23, "6", '6', '^');
            ScanKey(0x08, 0x24, "7", '7', '&');
            ScanKey(0x09, 0x25, "8", '8', '*');
            ScanKey(0x0A, 0x26, "9", '9', '(');
            ScanKey(0x0B, 0x27, "0", '0', ')');
            ScanKey(0x0C, 0x2D, "-", '-', '_');
            ScanKey(0x0D, 0x2E, "=", '=', '+');
            ScanKey(0x0E, 0x2A, "Backspace");
            ScanKey(0x0F, 0x2B, "Tab", '\t', '\t');
            ScanKey(0x10, 0x14, "Q", 'q', 'Q');
            ScanKey(0x11, 0x1A, "W", 'w', 'W');
            ScanKey(0x12, 0x08, "E", 'e', 'E');
            ScanKey(0x13, 0x15, "R", 'r', 'R');
            ScanKey(0x14, 0x17, "T", 't', 'T');
            ScanKey(0x15, 0x1C, "Y", 'y', 'Y');
            ScanKey(0x16, 0x18, "U", 'u', 'U');
            ScanKey(0x17, 0x0C, "I", 'i', 'I');
            ScanKey(0x18, 0x12, "O", 'o', 'O');
            ScanKey(0x19, 0x13, "P", 'p', 'P');
            ScanKey(0x1A, 0x2F, "[", '[', '{');
            ScanKey(0x1B, 0x30, "]", ']', '}');
            ScanKey(0x1C, 0x28, "Enter", '\r', '\r');
            ScanKey(0x1D, 0xE0, "Left Ctrl");
            ScanKey(0x1E, 0x04, "A", 'a', 'A');
            ScanKey(0x1F, 0x16, "S", 's', 'S');
            ScanKey(0x20, 0x07, "D", 'd', 'D');
            ScanKey(0x21, 0x09, "F", 'f', 'F');
            ScanKey(0x22, 0x0A, "G", 'g', 'G');
            ScanKey(0x23, 0x0B, "H", 'h', 'H');
            ScanKey(0x24, 0x0D, "J", 'j', 'J');
            ScanKey(0x25, 0x0E, "K", 'k', 'K');
            ScanKey(0x26, 0x0F, "L", 'l', 'L');
            ScanKey(0x27, 0x33, ";", ';', ':');
            ScanKey(0x28, 0x34, "'", '\'', '"');
            ScanKey(0x29, 0x35, "`", '`', '~');
            ScanKey(0x2A, 0xE1, "Left Shift");
            ScanKey(0x2B, 0x31, "\\", '\\', '|');
            ScanKey(0x2C, 0x1D, "Z", 'z', 'Z');
            ScanKey(0x2D, 0x1B, "X", 'x', 'X');
            ScanKey(0x2E, 0x06, "C", 'c', 'C');
            ScanKey(0x2F, 0x19, "V", 'v', 'V');
            ScanKey(0x30, 0x05, "B", 'b', 'B');
            ScanKey(0x31, 0x11, "N", 'n', 'N');
            ScanKey(0x32, 0x10, "M", 'm', 'M');
            ScanKey(0x33, 0x36, ",", ',', '<');
            ScanKey(0x34, 0x37, ".", '.', '>');
            ScanKey(0x35, 0x38, "/", '/', '?');
            ScanKey(0x36, 0xE5, "Right Shift");
            ScanKey(0x37, 0x55, "Num *", '*', '*');
            ScanKey(0x38, 0xE2, "Left Alt");
            ScanKey(0x39, 0x2C, "Space", ' ', ' ');
            ScanKey(0x3A, 0x39, "Caps Lock");
            for (int f = 1; f <= 10; f++) ScanKey(0x3A + f, (byte)(0x39 + f), "F" + f);
            ScanKey(0x45, 0x48, "Pause");
            ScanKey(0x46, 0x47, "Scroll Lock");
            ScanKey(0x47, 0x5F, "Num 7", '7', '7');
            ScanKey(0x48, 0x60, "Num 8", '8', '8');
            ScanKey(0x49, 0x61, "Num 9", '9', '9');
            ScanKey(0x4A, 0x56, "Num -", '-', '-');
            ScanKey(0x4B, 0x5C, "Num 4", '4', '4');
            ScanKey(0x4C, 0x5D, "Num 5", '5', '5');
            ScanKey(0x4D, 0x5E, "Num 6", '6', '6');
            ScanKey(0x4E, 0x57, "Num +", '+', '+');
            ScanKey(0x4F, 0x59, "Num 1", '1', '1');
            ScanKey(0x50, 0x5A, "Num 2", '2', '2');
            ScanKey(0x51, 0x5B, "Num 3", '3', '3');
            ScanKey(0x52, 0x62, "Num 0", '0', '0');
            ScanKey(0x53, 0x63, "Num .", '.', '.');
            ScanKey(0x56, 0x64, "\\ (102nd key)", '\\', '|');
            ScanKey(0x57, 0x44, "F11");
            ScanKey(0x58, 0x45, "F12");
            for (int f = 13; f <= 23; f++) ScanKey(0x64 + f - 13, (byte)(0x68 + f - 13), "F" + f);
            ScanKey(0x76, 0x73, "F24");
            // E0 keys, at scan code + 128
            ScanKey(0x9C, 0x58, "Num Enter", '\r', '\r');
            ScanKey(0x9D, 0xE4, "Right Ctrl");
            ScanKey(0xB5, 0x54, "Num /", '/', '/');
            ScanKey(0xB7, 0x46, "Print Screen");
            ScanKey(0xB8, 0xE6, "Right Alt");
            ScanKey(0xC5, 0x53, "Num Lock");
            ScanKey(0xC7, 0x4A, "Home");
            ScanKey(0xC8, 0x52, "Up");
            ScanKey(0xC9, 0x4B, "Page Up");
            ScanKey(0xCB, 0x50, "Left");
            ScanKey(0xCD, 0x4F, "Right");
            ScanKey(0xCF, 0x4D, "End");
            ScanKey(0xD0, 0x51, "Down");
            ScanKey(0xD1, 0x4E, "Page Down");
            ScanKey(0xD2, 0x49, "Insert");
            ScanKey(0xD3, 0x4C, "Delete");
            ScanKey(0xDB, 0xE3, "Left Win");
            ScanKey(0xDC, 0xE7, "Right Win");
            ScanKey(0xDD, 0x65, "Menu");

            // Alt code n types code n (1-31), or n + 95 (127-223 for n = 32-128), as the ChkAlt
            // boxes' Tags give: Alt held, the code's digits on the numeric keypad, Alt released.
            for (int n = 1; n <= 128; n++)
            {
                string digits = (n < 32 ? n : n + 95).ToString();
                string bytes = "E2 ";
                foreach (char d in digits)
                {
                    string kp = BinToHex((byte)(d == '0' ? 0x62 : 0x58 + d - '0'));
                    bytes += kp + " FE " + kp + " ";
                }
                altcodemacros[n] = BinToHex((byte)(3 + 3 * digits.Length)) + " 00 " + bytes + "FE E2";
            }
        }

        /// <summary>
        /// One row of the tables: scan code (E0 keys + 128), HID usage, key name, and the
        /// characters the key types without and with shift ('\0' when none).
        /// </summary>
        private void ScanKey(int sc, byte hid, string name, char plain = '\0', char shifted = '\0')
        {
            scantohid[sc] = hid;
            scantochar[sc] = name;
            hidtoscan[hid] = sc < 128 ? sc : sc + 128;
            if (plain == '\0') return;
            hidtoascii[hid] = plain;
            hidtoascii[SHIFT_OFFSET + hid] = shifted;
            string keystroke = BinToHex(hid) + " FE " + BinToHex(hid);
            if (asciitohidmacro[plain] == null) asciitohidmacro[plain] = keystroke;
            if (shifted != plain && asciitohidmacro[shifted] == null) asciitohidmacro[shifted] = "E1 " + keystroke + " FE E1";
        }

        private Stopwatch tickclock = Stopwatch.StartNew();
        private long lasttickms = 0;

        /// <summary>
        /// Counts 10 ms steps while recording; the key handlers turn them into time delays. The
        /// timer ticks slower than its 10 ms (about 16 ms on Windows, 18 under Mono), so each tick
        /// adds the steps that passed since the last one. The first tick after the timer was
        /// off (a gap of a second or more) counts from itself, so that a key pressed right after
        /// Start gets no stale delay.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            long ms = tickclock.ElapsedMilliseconds;
            if (ms - lasttickms >= 1000) lasttickms = ms;
            interval += (int)(ms / 10 - lasttickms / 10);
            lasttickms = ms;
        }
    }
}
