/*
 * Exercises the key macro editor end to end: each test starts a simulated unit through App.Start
 * inside App.Run, selects a key on the keypad picture, drives Form1's own controls and handlers,
 * and checks the macro string, its type and, where a state file is kept, what the unit stored or
 * sent. Reading back works by starting a second App on the same state file, which then acts as the
 * unit's memory at the next start. The small helpers read the macro of the entry at currentsc, so
 * a key must be selected before they are used. In every expected macro the first two bytes match
 * the number of press bytes and release bytes that follow; for example "0A 02 ..." has ten press
 * bytes and the two release bytes FE 28.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static TellaNor.Tests.App;

namespace TellaNor.Tests
{
    /// <summary>The key macro jobs: each tab builds the selected key's macro through Form1's own handlers.</summary>
    public class MacroTests
    {
        // The n bytes the unit's memory holds for entry sc: its pointer in the keymap (at 0, or the
        // MIDI one) leads to them. The state file leaves out the memory's trailing zeros.
        static string Stored(string state, int sc, int n, int keymap = 0)
        {
            // Padding to 65536 bytes (two hex digits each) keeps every Substring inside the string
            // even though the file leaves out trailing zeros; a pointer plus n past that end
            // throws.
            string mem = Unit(state, 0, "mem").PadRight(2 * 65536, '0');
            Func<int, int> at = i => Convert.ToInt32(mem.Substring(2 * i, 2), 16);
            // The pointer is little-endian: << binds tighter than |, so the second byte is the
            // high one. If the two bytes are 00 01, ptr is 0x0100 = 256.
            int ptr = at(keymap + 2 * sc) | at(keymap + 2 * sc + 1) << 8;
            return string.Join(" ", Enumerable.Range(ptr, n).Select(i => mem.Substring(2 * i, 2)));
        }

        // A key message as Mono's X11 driver posts it to the focused control (the X keycode, set-1
        // scan code + 8, in lParam bits 16-23), given to the recorder's hook; true when it is swallowed.
        static bool Key(App app, Keys vk, int scan, bool up)
        {
            // 0x100 and 0x101 are WM_KEYDOWN and WM_KEYUP; the low 1 is a repeat count of one. For
            // A, scan 0x1E gives keycode 0x26 and lParam 0x00260001.
            var m = Message.Create(app.Form.ActiveControl?.Handle ?? app.Form.Handle, up ? 0x101 : 0x100, (IntPtr)(int)vk, (IntPtr)((scan + 8) << 16 | 1));
            // Only valid while recording: gkh is null once recording stops, as the first test
            // checks.
            return ((IMessageFilter)app.Get<globalKeyboardHook>("gkh")).PreFilterMessage(ref m);
        }

        static string Items(App app, string list) => string.Join(", ", app.Get<ListBox>(list).Items.Cast<object>());

        /// <summary>
        /// Reads the table entry at currentsc, so it reflects whichever layer and key were selected
        /// last.
        /// </summary>
        static string Macro(App app) => app.Form.MyMacroTable[app.Get<int>("currentsc")].macroj;

        static int Type(App app) => app.Form.MyMacroTable[app.Get<int>("currentsc")].macrotype;

        /// <summary>
        /// Setting Checked raises CheckedChanged only when the value changes, which is what makes
        /// the form rebuild the macro; it does not raise Click.
        /// </summary>
        static void Check(App app, string box, bool on = true) => app.Get<CheckBox>(box).Checked = on;

        static void Text(App app, string box, string text) => app.Get<TextBox>(box).Text = text;

        [Fact]
        public void RecordsKeystrokesAndTheUnitStoresThem()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                // The state file is passed in so that Stored can later read what the unit saved.
                var app = App.Start("1200", state);
                app.ClickKey(1);
                int sc = app.Get<int>("currentsc");
                app.Handler("BtnStart_Click");
                Assert.Equal("Stop Recording", app.Get<Button>("BtnStart").Text);
                // While recording, every key message is swallowed, so it is not passed on to the
                // focused control.
                Assert.True(Key(app, Keys.A, 0x1E, false));
                Assert.True(Key(app, Keys.A, 0x1E, true));
                Key(app, Keys.ShiftKey, 0x2A, false);
                Key(app, Keys.B, 0x30, false);
                Key(app, Keys.ShiftKey, 0x2A, true);
                Key(app, Keys.B, 0x30, true);
                Key(app, Keys.Enter, 0x1C, false);
                Key(app, Keys.Enter, 0x1C, true);
                // A second click stops recording and takes the hook down.
                app.Handler("BtnStart_Click");
                Assert.Null(app.Get<globalKeyboardHook>("gkh"));
                // Automatic separation: the trailing releases go to the release list.
                Assert.Equal("A ↓, A ↑, Left Shift ↓, B ↓, Left Shift ↑, B ↑, Enter ↓", Items(app, "listBox2"));
                Assert.Equal("Enter ↑", Items(app, "listBox3"));
                // Ten press bytes and two release bytes follow the header, matching the two lists
                // above.
                Assert.Equal("0A 02 04 FE 04 E1 05 FE E1 FE 05 28 FE 28", Macro(app));
                Assert.Equal(0, Type(app));
                // OK commits the edit before save; Stored reads the 14 bytes of the expected
                // string back from the unit's memory.
                app.Handler("BtnOK_Click");
                app.Handler("saveToolStripMenuItem_Click");
                Assert.Equal("0A 02 04 FE 04 E1 05 FE E1 FE 05 28 FE 28", Stored(state, sc, 14));
                // A long macro (507 press codes, so the header FF 01 FB) keeps its codes when Repeat is refused.
                app.ClickKey(2);
                string longm = "FF 01 FB 00 " + string.Join(" ", Enumerable.Repeat("04", 507));
                // Set directly on the table, not through the recorder, so the Repeat handler sees
                // a long-form macro.
                app.Form.MyMacroTable[app.Get<int>("currentsc")].macroj = longm;
                Check(app, "ChkRepeat");  // not allowed with Automatic separation
                Assert.False(app.Get<CheckBox>("ChkRepeat").Checked);
                Assert.Equal(longm, Macro(app));
                app.Close();
            });
        }

        [Fact]
        public void RecordsDelaysIntoPressAndReleaseListsAndEditsThem()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                var app = App.Start("1200", state);
                app.ClickKey(2);
                Check(app, "ChkSeparation", false);  // the lists are filled as RdPress / RdRelease say
                Check(app, "chkTimeDelay");
                // This wait comes before Start, so the press list below begins with A ↓ and holds
                // no delay for it.
                app.Pump(1000);  // the user takes a while to click Start, then types at once
                app.Handler("BtnStart_Click");
                Key(app, Keys.A, 0x1E, false);
                Key(app, Keys.A, 0x1E, true);
                // Switching to RdRelease mid-recording sends B and the delay before it to the
                // release list.
                app.Get<RadioButton>("RdRelease").Checked = true;
                app.Pump(300);
                Key(app, Keys.B, 0x30, false);
                Key(app, Keys.B, 0x30, true);
                app.Handler("BtnStart_Click");
                Assert.Matches(@"^A ↓, \d+ \[msec\], A ↑$", Items(app, "listBox2"));
                // The release list is the delay before B, B ↓, the delay between, and B ↑; index 0
                // and 2 are delays.
                var release = app.Get<ListBox>("listBox3").Items.Cast<string>().ToArray();
                Assert.Equal(new[] { "B ↓", "B ↑" }, new[] { release[1], release[3] });
                // For example "312 [msec]" gives 312, so group 2 must be 312 / 10 = 31, written as
                // 1F.
                int waited = int.Parse(release[0].Split(' ')[0]);
                Assert.InRange(waited, 200, 900);  // ticks come every 10-30 ms
                // Each delay is FD and its tens of milliseconds.
                var m = System.Text.RegularExpressions.Regex.Match(Macro(app), @"^05 07 04 FD (..) FE 04 FD (..) 05 FD (..) FE 05$");
                Assert.True(m.Success, Macro(app));
                Assert.Equal(waited / 10, Convert.ToInt32(m.Groups[2].Value, 16));
                string d1 = m.Groups[1].Value, d2 = m.Groups[2].Value;

                // Delete the delay between B down and up, insert 2400 ms before A up, then repeat.
                app.Get<ListBox>("listBox3").SelectedIndex = 2;
                app.Handler("BtnDelete_Click");
                Assert.Equal("05 05 04 FD " + d1 + " FE 04 FD " + d2 + " 05 FE 05", Macro(app));
                // Index 2 of the press list is A ↑, so the new delay goes before it; 2400 / 10 =
                // 240 gives FD F0.
                app.Get<ListBox>("listBox2").SelectedIndex = 2;
                app.Get<NumericUpDown>("numUpDn").Value = 2400;
                app.Handler("BtnTimeDelay_Click");
                Assert.Equal("2400 [msec]", app.Get<ListBox>("listBox2").Items[2]);
                Assert.Equal("07 05 04 FD " + d1 + " FD F0 FE 04 FD " + d2 + " 05 FE 05", Macro(app));
                // Repeat is accepted here because Automatic separation was unticked; it adds FB
                // after the header and one to the press count.
                Check(app, "ChkRepeat");
                Assert.Equal("08 05 FB 04 FD " + d1 + " FD F0 FE 04 FD " + d2 + " 05 FE 05", Macro(app));
                // 2540 ms (FD FE, FE being key up) before A up and B up, 2250 ms (FD E1, E1 being Left Shift) before B down.
                foreach (var (list, at, ms) in new[] { ("listBox2", 3, 2540), ("listBox3", 1, 2250), ("listBox3", 3, 2540) })
                {
                    app.Get<ListBox>(list).SelectedIndex = at;
                    app.Get<NumericUpDown>("numUpDn").Value = ms;
                    app.Handler("BtnTimeDelay_Click");
                }
                Assert.Equal("0A 09 FB 04 FD " + d1 + " FD F0 FD FE FE 04 FD " + d2 + " FD E1 05 FD FE FE 05", Macro(app));

                // Read back from the unit, the long delays are still delays of the keystroke macro.
                app.Handler("BtnOK_Click");
                app.Handler("writeDeviceToolStripMenuItem_Click");
                // Closing and starting again on the same state file makes the new Form1 load the
                // macro from the unit.
                app.Close();
                app = App.Start("1200", state);
                app.ClickKey(2);
                Assert.Equal(0, Type(app));
                // Compared from "2400" on because the recorded delays before it vary from run to
                // run.
                Assert.Equal("2400 [msec], 2540 [msec], A ↑", Items(app, "listBox2").Substring(Items(app, "listBox2").IndexOf("2400")));
                Assert.Equal("2250 [msec], B ↓, 2540 [msec], B ↑", Items(app, "listBox3").Substring(Items(app, "listBox3").IndexOf("2250")));
                // The preview shows only the two letters, in lower case: the E1 inside FD E1 is
                // read as a delay, not a Left Shift.
                Assert.Equal("ab", app.Get<RichTextBox>("richTextBox1").Text);
                app.Close();
            });
        }

        [Fact]
        public void AltCodeBoxTypesItsCodeOnTheKeypad()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                var app = App.Start("1200", state);
                app.ClickKey(3);
                Check(app, "ChkAlt100");  // Tag 195: Alt, keypad 1 9 5
                Assert.Equal("0C 00 E2 59 FE 59 61 FE 61 5D FE 5D FE E2", Macro(app));
                // The Alt-code box gives type 600, which the read-back below uses to pick the tab.
                Assert.Equal(600, Type(app));
                app.Handler("BtnOK_Click");
                app.Handler("writeDeviceToolStripMenuItem_Click");
                app.Close();

                // Read back at the next start, it opens on its own tab with its box ticked.
                app = App.Start("1200", state);
                app.ClickKey(3);
                Assert.Equal(600, Type(app));
                Assert.Same(app.Get<TabPage>("tabAltCodes"), app.Get<TabControl>("tabControl1").SelectedTab);
                Assert.True(app.Get<CheckBox>("ChkAlt100").Checked);
                app.Close();
            });
        }

        [Fact]
        public void MouseButtonsMotionWheelAndAbsolutePosition()
        {
            App.Run(() =>
            {
                var app = App.Start("1200");
                app.ClickKey(4);
                Check(app, "ChkRepeatMouse");  // ticked before any mouse command
                // Unticked again so the following commands are built without repeat.
                Check(app, "ChkRepeatMouse", false);
                Check(app, "ChkModShift");
                Check(app, "ChkMouseButtonLeft");
                // The E1 codes from the Shift modifier wrap the left button's press and release.
                Assert.Equal("03 05 E1 F0 00 FE F0 00 FE E1", Macro(app));
                Check(app, "ChkModShift", false);
                // The distances are set before the box is ticked, since ticking builds the macro
                // from them.
                Text(app, "TxtMouseLeft", "5");
                Text(app, "TxtMouseUp", "3");
                Check(app, "ChkMouseMotionLeft");
                // A left move of 5 appears as FB, -5 as a signed byte; the release side sends F4
                // 00.
                Assert.Equal("02 02 F4 FB F4 00", Macro(app));
                Check(app, "ChkMouseMotionUp");  // two arrows: a diagonal
                // Adding the up arrow of 3 adds F5 FD (FD being -3), making press and release four
                // bytes each.
                Assert.Equal("04 04 F4 FB F5 FD F4 00 F5 00", Macro(app));
                Assert.Equal(113, Type(app));
                Check(app, "ChkRepeatMouse");  // the diagonal repeats
                // As with keystrokes, Repeat inserts FB after the header and raises the press
                // count by one.
                Assert.Equal("05 04 FB F4 FB F5 FD F4 00 F5 00", Macro(app));
                Check(app, "ChkRepeatMouse", false);
                Assert.Equal("04 04 F4 FB F5 FD F4 00 F5 00", Macro(app));
                Text(app, "TxtMouseScrollUp", "2");
                Check(app, "ChkMouseVUp");
                // The wheel command replaces the motion: its press and release each take two
                // bytes.
                Assert.Equal("02 02 F7 02 F7 00", Macro(app));
                Text(app, "txtAbsX", "300");
                Text(app, "txtAbsY", "200");
                Check(app, "ChkAbsoluteMouse");
                // The coordinates follow F3 as little-endian words: 300 is 2C 01 and 200 is C8 00.
                // The absolute move has type 112 instead of 113.
                Assert.Equal("0A 00 F3 00 C0 00 C0 F3 2C 01 C8 00", Macro(app));
                Assert.Equal(112, Type(app));
                app.Close();
            });
        }

        [Fact]
        public void ADiagonalMoveReadBackFromTheUnitShowsItsTwoArrows()
        {
            App.Run(() =>
            {
                var app = App.Start("1200");
                app.ClickKey(4);
                Text(app, "TxtMouseLeft", "5");
                Text(app, "TxtMouseUp", "3");
                Check(app, "ChkMouseMotionLeft");
                Check(app, "ChkMouseMotionUp");
                app.Handler("BtnOK_Click");
                app.Handler("saveToolStripMenuItem_Click");
                // Saving writes to the unit and readDevice loads it back; the key is then selected
                // again so the tab is filled from the loaded entry.
                app.Handler("readDeviceToolStripMenuItem_Click");
                app.ClickKey(4);
                Assert.Equal(113, Type(app));
                Assert.True(app.Get<CheckBox>("ChkMouseMotionLeft").Checked && app.Get<CheckBox>("ChkMouseMotionUp").Checked);
                Assert.False(app.Get<CheckBox>("ChkAbsoluteMouse").Checked);
                app.Close();
            });
        }

        [Fact]
        public void JoystickButtonsHatAndAxes()
        {
            App.Run(() =>
            {
                var app = App.Start("1606");
                app.ClickKey(1);
                // The joystick tab is enabled only for this unit kind started here.
                Assert.True(app.Get<TabPage>("tabJoy").Enabled);
                Check(app, "ChkGame1");
                Check(app, "ChkGame4");
                Assert.Equal("04 04 E8 00 E8 03 E8 80 E8 83", Macro(app));
                Check(app, "ChkGameHat3");
                // Ticking a hat box replaces the button codes rather than adding to them.
                Assert.Equal("02 02 EB 02 EB 08", Macro(app));
                Assert.Equal(234, Type(app));
                Text(app, "txtXrel", "-10");
                Text(app, "txtYrel", "10");
                Check(app, "ChkGameXYrel");
                // The relative command has no release bytes, so the release count is 00.
                Assert.Equal("03 00 EC F6 F6", Macro(app));
                Text(app, "txtXrel", "");  // the absolute axis needs no relative value
                Check(app, "ChkGameAbsXY");
                Assert.Equal("03 00 E9 7F 81", Macro(app));
                app.Close();
            });
        }

        [Fact]
        public void MediaKeyWithRepeat()
        {
            App.Run(() =>
            {
                var app = App.Start("1200");
                app.ClickKey(5);
                Check(app, "ChkMulti6");  // Next Track
                // Ten press bytes and no release; the custom value below shows that B5 00 is the
                // usage with its low byte first.
                Assert.Equal("0A 00 FC 03 E1 B5 00 FC 03 E1 00 00", Macro(app));
                Assert.Equal(305, Type(app));
                Check(app, "ChkRepeatMedia");
                // Repeat changes the header to 05 05, splitting the same ten bytes into press and
                // release halves.
                Assert.Equal("05 05 FC 03 E1 B5 00 FC 03 E1 00 00", Macro(app));
                Text(app, "txtCustomMedia", "00CD");  // a custom usage, four hex digits
                Check(app, "ChkMulti24");
                // The text 00CD is stored low byte first, as CD 00, in place of B5 00.
                Assert.Equal("0A 00 FC 03 E1 CD 00 FC 03 E1 00 00", Macro(app));
                app.Close();
            });
        }

        [Fact]
        public void LayerBlockerAndCustomMacros()
        {
            App.Run(() =>
            {
                var app = App.Start("1200");
                var table = app.Form.MyMacroTable;
                // A layer-2 entry sits at its layer-1 scan code plus this offset.
                int l2 = app.Form.MyCoordsTable[app.Form.devtype].layer2offset;
                // Layer 2 of Button 1, whose layer-1 scan code is 0: the pair goes to 0 and layer2offset.
                app.ClickKey(Array.IndexOf(app.Form.MyCoordsTable[app.Form.devtype].sc, 0));
                // Choosing layer 2 moves currentsc from 0 to l2.
                app.Get<ToolStripComboBox>("CboLayer").SelectedIndex = 1;
                Assert.Equal(l2, app.Get<int>("currentsc"));
                var toggle = app.Get<CheckBox>("ChkOtherToggle");
                toggle.Checked = true;  // a click checks the box, then raises Click
                // Setting Checked does not raise Click, so the handler is called by hand to act as
                // a user click.
                app.Call("ChkOtherToggle_Click", toggle, EventArgs.Empty);
                // Editing on layer 2 writes both entries of the pair, each with its own pair of
                // codes.
                Assert.Equal("0E 00 FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00", table[0].macroj);
                Assert.Equal("0E 00 FC 02 D5 00 FC 03 B3 06 01 FC 03 B3 07 00", table[l2].macroj);
                Assert.Equal(400, table[l2].macrotype);
                toggle.Checked = false;  // unchecked on layer 2: both entries of the pair are cleared
                app.Call("ChkOtherToggle_Click", toggle, EventArgs.Empty);
                Assert.Equal(new[] { "", "" }, new[] { table[0].macroj, table[l2].macroj });
                toggle.Checked = true;  // Clear Macro on layer 2 clears both entries too
                app.Call("ChkOtherToggle_Click", toggle, EventArgs.Empty);
                app.Handler("BtnClear_Click");
                Assert.Equal(new[] { "", "" }, new[] { table[0].macroj, table[l2].macroj });

                // Layer Shift w Backlight on a layer-1 key: layer 1 shifts to 2, layer 2 back to 1.
                app.Get<ToolStripComboBox>("CboLayer").SelectedIndex = 0;
                app.ClickKey(3);
                int sc = app.Get<int>("currentsc");
                var shift = app.Get<CheckBox>("ChkOtherLayerSBack");
                shift.Checked = true;
                app.Call("ChkOtherToggle_Click", shift, EventArgs.Empty);
                Assert.StartsWith("0E 0E FC 02 D5 01 ", table[sc].macroj);
                // The partner on layer 2 gets 00 where layer 1 gets 01.
                Assert.StartsWith("0E 0E FC 02 D5 00 ", table[l2 + sc].macroj);
                shift.Checked = false;
                app.Call("ChkOtherToggle_Click", shift, EventArgs.Empty);
                Assert.Equal(new[] { "", "" }, new[] { table[sc].macroj, table[l2 + sc].macroj });

                app.ClickKey(7);
                Check(app, "ChkBlocker");
                // The blocker has four press bytes and no release, type 410.
                Assert.Equal("04 00 FC 02 AA 02", Macro(app));
                Assert.Equal(410, Type(app));

                app.ClickKey(8);
                Check(app, "ChkOtherCustom");
                Text(app, "TxtCustom", "03 00 04 FE 04");
                // The custom text is taken as the macro unchanged, type 409.
                Assert.Equal("03 00 04 FE 04", Macro(app));
                Assert.Equal(409, Type(app));

                // Button 5, linked to button 6 as a large key on both layers, toggles layers and then
                // gets a keystroke: layer 2 keeps the link block alone.
                app.ClickKey(5);
                sc = app.Get<int>("currentsc");
                // Each of the two scan codes is written as two hex digits, the key's own and key
                // 6's.
                string pair = sc.ToString("X2") + " " + app.Form.MyCoordsTable[app.Form.devtype].sc[6].ToString("X2");
                string link = "06 06 FC 04 A0 02 " + pair + " FC 04 A0 02 " + pair;
                // Both layers are set directly so the link exists before the toggle is applied.
                table[sc].macroj = table[l2 + sc].macroj = link;
                toggle.Checked = true;
                app.Call("ChkOtherToggle_Click", toggle, EventArgs.Empty);
                // The toggle is written to layer 1 only as type 400; the assert below shows layer
                // 2 kept the link.
                Assert.Equal(400, table[sc].macrotype);
                app.Handler("BtnStart_Click");
                Key(app, Keys.A, 0x1E, false);
                Key(app, Keys.A, 0x1E, true);
                app.Handler("BtnStart_Click");
                // The recording went to the layer-1 entry and left the layer-2 link block
                // untouched.
                Assert.Equal(link, table[l2 + sc].macroj);
                app.Close();
            });
        }

        [Fact]
        public void LegacyRs232TextBytesAndTestSend()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                var app = App.Start("1257", state);
                app.ClickKey(1);
                Assert.True(app.Get<CheckBox>("ChkNLCR").Checked);  // the text is sent with LF CR
                Text(app, "txtRS232Ascii", "AB");
                // 41 42 are the ASCII of AB and 0A 0D the line ending; the counts 06 and 04 match
                // the bytes after FC 06 and after D1 04.
                Assert.Equal("08 00 FC 06 D1 04 41 42 0A 0D", Macro(app));
                Assert.Equal(800, Type(app));
                Assert.Equal("41 42", app.Get<TextBox>("txtRS232Bytes").Text);
                // Editing the byte box rebuilds the macro and the ASCII box from the bytes.
                Text(app, "txtRS232Bytes", "41 42 43");
                Assert.Equal("09 00 FC 07 D1 05 41 42 43 0A 0D", Macro(app));
                Assert.Equal("ABC", app.Get<TextBox>("txtRS232Ascii").Text);
                Assert.Equal(0x1234, app.Call("GetMakeCount", "FF 12 34 00 FC 02"));  // long form: high byte first
                // The two header bytes after FB are dropped, leaving FB and the press bytes.
                Assert.Equal("FB 41 42", app.Call("GetPressMacro", 2, 0, "FB 02 00 41 42"));
                app.Handler("BtnRS232Test_Click");
                // The test send writes the bytes straight to the unit's tx field: ABC, then 0A 0D.
                Assert.Equal("4142430A0D", Unit(state, 0, "tx"));

                // On release, with the line ending added afterwards.
                app.ClickKey(2);
                app.Get<RadioButton>("RBRS232Release").Checked = true;
                Check(app, "ChkNLCR", false);
                Text(app, "txtRS232Ascii", "Z");
                // With RBRS232Release the same block goes to the release side, so the press count
                // is 00.
                Assert.Equal("00 05 FC 03 D1 01 5A", Macro(app));
                Check(app, "ChkNLCR");
                // Ticking the line ending afterwards adds 0A 0D and two to each count.
                Assert.Equal("00 07 FC 05 D1 03 5A 0A 0D", Macro(app));
                app.Close();
            });
        }

        [Fact]
        public void LcdTextOnPressAndReleaseClearAndWrite()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                var app = App.Start("1316", state);
                var table = app.Form.MyMacroTable;
                app.ClickKey(1);
                int sc = app.Get<int>("currentsc");
                Text(app, "txtLine1", "Hi there");
                Assert.Equal("Hi there", table[sc].LCDline1press);
                // The box shows spaces as •, while the table keeps the plain text.
                Assert.Equal("Hi•there", app.Get<TextBox>("txtLine1").Text);
                // The line is sent to the unit as soon as it is typed, padded with spaces as the
                // lcd0 field shows.
                Assert.StartsWith(BitConverter.ToString(System.Text.Encoding.ASCII.GetBytes("Hi there    ")).Replace("-", ""), Unit(state, 0, "lcd0"));
                app.Get<RadioButton>("rdLCDRelease").Checked = true;
                // Switching to release shows the release text, which is empty.
                Assert.Equal("", app.Get<TextBox>("txtLine1").Text);
                Text(app, "txtLine2", "Bye");
                Assert.Equal("Bye", table[sc].LCDline2release);
                app.Handler("BtnClear_Click");
                Assert.Equal("", table[sc].LCDline1press + table[sc].LCDline2release);

                Text(app, "txtLine1", "Up");
                app.Handler("saveToolStripMenuItem_Click");
                // The expected bytes are "Up" padded with spaces to 16 characters, as ASCII hex.
                string up = string.Join(" ", "Up              ".Select(c => ((int)c).ToString("X2")));
                Assert.Equal("15 00 FC 13 CE 00 01 " + up, Stored(state, sc, 23));

                // Macros over the memory limit: the write is aborted and the key's macro is as it was.
                string macro = table[sc].macroj;
                // Twenty entries of 250 bytes each push the total past the unit's memory, so the
                // write must be refused.
                for (int k = 100; k < 120; k++) table[k].macroj = "FA 00 " + string.Join(" ", Enumerable.Repeat("04", 250));
                app.Handler("writeDeviceToolStripMenuItem_Click");
                Assert.Contains(app.Seen, m => m.StartsWith("Memory Limitation: "));
                Assert.Equal(macro, table[sc].macroj);
                app.Close();
            });
        }

        [Fact]
        public void GpioPinDirectionMenuAndPinMacro()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                var app = App.Start("1351", state);
                var menu = app.Get<ContextMenuStrip>("contextMenuStrip1");
                // A right-click opens the pin direction menu instead of selecting the key.
                app.ClickKey(1, MouseButtons.Right);
                Assert.True(menu.Visible);
                menu.Items[1].PerformClick();  // Input Pull Down
                menu.Close();
                Assert.Equal(1, app.Get<byte[]>("gpioconfig")[1]);
                Assert.Equal(1, app.Get<byte[]>("inputconfig")[1]);
                // The choice is sent to the unit at once, as the gpio field in the state file
                // shows.
                Assert.Equal("00010001", Unit(state, 0, "gpio"));
                app.ClickKey(1, MouseButtons.Right);
                // Reopening the menu marks the chosen direction with a trailing asterisk.
                Assert.EndsWith("*", menu.Items[1].Text);
                menu.Close();

                app.ClickKey(11);
                app.Get<ComboBox>("cboGPIOPin").SelectedIndex = 2;
                app.Get<ComboBox>("cboGPIOState").SelectedIndex = 1;
                Assert.Equal("05 00 FC 03 B5 03 01", Macro(app));
                app.Get<RadioButton>("rbGPIORelease").Checked = true;
                app.Get<ComboBox>("cboGPIOPin").SelectedIndex = 3;
                app.Get<ComboBox>("cboGPIOState").SelectedIndex = 0;
                // The release pin is added after the press one, so both sides now hold five bytes.
                Assert.Equal("05 05 FC 03 B5 03 01 FC 03 B5 04 00", Macro(app));

                // A left-click on pin 2, an output, is refused: key 11 stays the key being edited.
                int sc11 = app.Get<int>("currentsc");
                app.ClickKey(2);
                // The refusal is a message box, recorded by the harness in Seen.
                Assert.Contains("Not an input", app.Seen.Last());
                Assert.Equal(new[] { 11, sc11 }, new[] { app.Get<int>("currentcid"), app.Get<int>("currentsc") });
                Assert.StartsWith("Macro for: Button 11", app.Get<GroupBox>("groupBox1").Text);

                // A long keystroke macro (FF header, 256 press codes, release FE 04) takes the pin on press.
                app.ClickKey(12);
                app.Form.MyMacroTable[app.Get<int>("currentsc")].macroj = "FF 01 00 02 " + string.Join(" ", Enumerable.Repeat("04", 256)) + " FE 04";
                app.Get<RadioButton>("rbGPIOPress").Checked = true;
                app.Get<ComboBox>("cboGPIOPin").SelectedIndex = 2;
                app.Get<ComboBox>("cboGPIOState").SelectedIndex = 1;
                // The pin block replaces the 256 press codes; the release side FE 04 is kept.
                Assert.Equal("05 02 FC 03 B5 03 01 FE 04", Macro(app));
                app.Get<RadioButton>("rbGPIORelease").Checked = true;  // shows the release side, FE 04
                Assert.Equal("05 02 FC 03 B5 03 01 FE 04", Macro(app));
                app.Close();
            });
        }

        [Fact]
        public void MidiOutMacroAndInboundPanel()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                var app = App.Start("1456", state);
                app.ClickKey(6);
                Text(app, "txtMIDI3byte", "90 3C 7F");
                Assert.Equal("06 00 FC 04 A2 90 3C 7F", Macro(app));
                Assert.Equal(1101, Type(app));
                // The test send puts the three MIDI bytes on the unit's midiout field after A2.
                app.Handler("btnMIDITest_Click");
                Assert.Equal("A2903C7F", Unit(state, 0, "midiout"));
                app.ClickKey(7);
                app.Get<RadioButton>("rbMIDIRelease").Checked = true;
                Text(app, "txtMIDI3byte", "80 3C 00");
                // On rbMIDIRelease the block goes to the release side, with press count 00.
                Assert.Equal("00 06 FC 04 A2 80 3C 00", Macro(app));

                app.Handler("MIDIInboundToolStripMenuItem_Click");
                Assert.True(app.Get<GroupBox>("groupBoxMIDI").Visible);
                // The note combo is indexed by note number, so index 0x3C selects note 3C.
                app.Get<ComboBox>("cboMIDINote").SelectedIndex = 0x3C;
                app.Get<ComboBox>("cboMIDIResponse").SelectedIndex = 2;
                Assert.Contains("90 3C xx = Red LED Off/On/Flash", app.Get<Label>("lblMIDIList").Text);
                app.Handler("btnMIDIOK_Click");
                Assert.False(app.Get<GroupBox>("groupBoxMIDI").Visible);
                // The response is kept in the MIDI table at the note number, not in the key table.
                Assert.Equal("07 00 FC 05 80 03 B3 07 00", app.Form.MyMacroTableMIDI[0x3C].macroj);
                app.Handler("saveToolStripMenuItem_Click");
                var sc = app.Form.MyCoordsTable[app.Form.devtype].sc;
                // Keys 6 and 7 were clicked by index into the coordinates table, so their scan
                // codes are sc[6] and sc[7].
                Assert.Equal("06 00 FC 04 A2 90 3C 7F", Stored(state, sc[6], 8));
                Assert.Equal("00 06 FC 04 A2 80 3C 00", Stored(state, sc[7], 8));
                // The inbound response, in the MIDI area that follows the highest address read.
                Assert.Equal("07 00 FC 05 80 03 B3 07 00", Stored(state, 0x3C, 9, app.Get<int>("MaxAddressToRead") + 1));
                app.Close();
            });
        }

        [Fact]
        public void ClearOkAndCancel()
        {
            App.Run(() =>
            {
                var app = App.Start("1200");
                var table = app.Form.MyMacroTable;
                app.ClickKey(9);
                int sc = app.Get<int>("currentsc");
                Check(app, "ChkMulti1");
                app.Handler("BtnOK_Click");
                // OK ends the edit and disables the macro group until a key is selected again.
                Assert.False(app.Get<GroupBox>("groupBox1").Enabled);
                Assert.Equal("0A 00 FC 03 E1 CD 00 FC 03 E1 00 00", table[sc].macroj);

                app.ClickKey(9);
                // Clear empties the entry and sets its type to -1, but only until Cancel.
                app.Handler("BtnClear_Click");
                Assert.Equal("", table[sc].macroj);
                Assert.Equal(-1, table[sc].macrotype);
                // Cancel restores the macro and type that OK committed, and leaves recording and
                // the menu in their idle state.
                app.Handler("BtnCancel_Click");
                Assert.Equal("0A 00 FC 03 E1 CD 00 FC 03 E1 00 00", table[sc].macroj);
                Assert.Equal(300, table[sc].macrotype);
                Assert.Equal("Start Recording", app.Get<Button>("BtnStart").Text);
                Assert.True(app.Get<MenuStrip>("menuStrip1").Enabled);
                app.Close();
            });
        }
    }
}
