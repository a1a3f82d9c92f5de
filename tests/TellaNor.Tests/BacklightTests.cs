/*
 * Drives the whole program against the simulated units, clicking its menu items, buttons and keys
 * and then checking the bytes each simulated unit kept for unit 0. Each test starts the program
 * for one pid, mostly with a fresh temporary state file, so assertions read what WriteData saved,
 * such as "led", "bank", "int" and the "d" copies that command 0xC7 makes. ClickAt and
 * CtrlClickKey turn a key number into a click on the key picture, the second with a real Ctrl
 * press. Some checks restart the program on the same state file to show that what was written
 * reads back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static TellaNor.Tests.App;

namespace TellaNor.Tests
{
    /// <summary>The backlight and large keycap panels, the RS232b tab and the joystick settings button, checked in the stand-in's state file.</summary>
    public class BacklightTests
    {
        // Clicks key k on the picture at fraction f of its height: on a backlit key the top half is bank 1, the bottom half bank 2.
        static void ClickAt(App app, int k, double f)
        {
            // The key's rectangle comes from the coordinate table of the current device type.
            var t = app.Form.MyCoordsTable[app.Form.devtype];
            // x is the key's horizontal middle and y lies at fraction f between its top and
            // bottom, both scaled by the zoom; with y1 = 10, y2 = 50, f = 0.25 and zoom 2 the
            // click lands at y = (10 + 0.25 × 40) × 2 = 40.
            var e = new MouseEventArgs(MouseButtons.Left, 1, (int)((t.x1[k] + t.x2[k]) / 2 * t.graphiczoom), (int)((t.y1[k] + f * (t.y2[k] - t.y1[k])) * t.graphiczoom), 0);
            // The mouse-down handler gets these event args directly, so the window's screen
            // position plays no part.
            app.Call("pictureBox1_MouseDown", app.Get<PictureBox>("pictureBox1"), e);
        }

        // Ctrl-clicks key k with Ctrl really held (xdotool through the X server), as pictureBox1_MouseDown reads Control.ModifierKeys.
        static void CtrlClickKey(App app, int k)
        {
            app.Form.Activate();
            // WaitForExit only waits for xdotool itself; the pumping after it gives the program
            // time to see the Ctrl change before the click reads it.
            Process.Start("xdotool", "keydown ctrl").WaitForExit();
            app.Pump(200);
            app.ClickKey(k);
            Process.Start("xdotool", "keyup ctrl").WaitForExit();
            app.Pump(200);
        }

        [Fact]
        public void MonoBacklightsToggleByKeyBanksIntensitySaveAndClear()
        {
            App.Run(() =>
            {
                // A fresh file per test; the simulator loads it on enumeration and rewrites it
                // after each change it records, so every Unit read sees the latest state.
                var state = Path.GetTempFileName();
                var app = App.Start("1200", state);
                // Entering backlight setup swaps groupBox1 for groupBox13, as the next two checks
                // confirm.
                app.Get<ToolStripMenuItem>("enterBacklightingSetupToolStripMenuItem1").PerformClick();
                Assert.True(app.Get<GroupBox>("groupBox13").Visible);
                Assert.False(app.Get<GroupBox>("groupBox1").Visible);
                // Key 1: top (LED 0) on, bottom (LED 32) on, top off again.
                ClickAt(app, 1, 0.25);
                ClickAt(app, 1, 0.75);
                ClickAt(app, 1, 0.25);
                // LED 0 went on and off, so its byte is 0, while LED 32 stays 1; the state file
                // leaves trailing zero bytes out, so the stored array may be shorter than 256 and
                // is read at full length.
                var led = Bytes(Unit(state, 0, "led"), 256);
                Assert.Equal(0, led[0]);
                Assert.Equal(1, led[32]);
                app.Get<Button>("BtnBank1On").PerformClick();
                app.Get<Button>("BtnBank2On").PerformClick();
                app.Get<Button>("BtnBank1Off").PerformClick();
                // The simulator keeps one byte per bank at index w[2] & 1 of "bank" (command
                // 0xB6), so Bank1 on, Bank2 on, Bank1 off leaves {0, 255}.
                Assert.Equal(new byte[] { 0, 255 }, Bytes(Unit(state, 0, "bank"), 2));
                app.Get<NumericUpDown>("numericUpDown1").Value = 100;
                // Command 0xBB stores two bytes as "int": the 100 just set for bank 1, then
                // whatever numericUpDown2 holds.
                Assert.Equal(new byte[] { 100, (byte)app.Get<NumericUpDown>("numericUpDown2").Value }, Bytes(Unit(state, 0, "int"), 2));
                // Save sends 0xC7, which copies each backlight array present to the same name with
                // a "d" prefix; the loop compares both at one length so dropped trailing zeros
                // don't matter.
                app.Get<Button>("BtnSaveBacklighting").PerformClick();
                foreach (var k in new[] { "led", "bank", "int" })
                    Assert.Equal(Bytes(Unit(state, 0, k), 256), Bytes(Unit(state, 0, "d" + k), 256));

                app.Get<ToolStripMenuItem>("exitBacklightingSetupToolStripMenuItem1").PerformClick();
                Assert.Empty(app.Seen);  // saved, so no question
                Assert.True(app.Get<GroupBox>("groupBox1").Visible);
                Assert.False(app.Get<GroupBox>("groupBox13").Visible);

                // In again from the Backlights tab's button, then Clear drops the backlight info a saved file would hold.
                app.ClickKey(1);
                app.Get<TabControl>("tabControl1").SelectedTab = app.Get<TabPage>("tabBacklights");
                app.Get<Button>("BtnBacklighting").PerformClick();
                Assert.True(app.Get<GroupBox>("groupBox13").Visible);
                Assert.True((bool)app.Call("CheckforBLInfo"));
                app.Get<Button>("BtnClearBLInfo").PerformClick();
                Assert.False((bool)app.Call("CheckforBLInfo"));
                app.Close();
            });
        }

        [Fact]
        public void RgbKeyTakesThePresetColourAtTheSliderLevelAndSaves()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                var app = App.Start("1210", state);
                app.Get<ToolStripMenuItem>("enterBacklightingSetupToolStripMenuItem1").PerformClick();
                // Index 3 of cboColor puts 255 in the green box.
                app.Get<ComboBox>("cboColor").SelectedIndex = 3;  // green
                Assert.Equal("255", app.Get<TextBox>("txtG").Text);
                // At level 5 each component is scaled: 255 becomes 153 and 0 stays 0.
                app.Get<TrackBar>("tbRGBInt").Value = 5;
                Assert.Equal(new[] { "0", "153", "0" }, new[] { "txtR", "txtG", "txtB" }.Select(n => app.Get<TextBox>(n).Text));
                ClickAt(app, 3, 0.25);  // key 3's top, LED 2 bank 1
                // Command 0xA5 writes three bytes at LED × 6 + bank × 3, so LED 2's bank 1 colour
                // sits at offset 12, which Skip(2 * 6) reaches.
                Assert.Equal(new byte[] { 0, 153, 0 }, Bytes(Unit(state, 0, "rgb"), 1536).Skip(2 * 6).Take(3));
                app.Get<Button>("BtnSaveBacklighting").PerformClick();
                // 0xC7 copies "rgb" to "drgb" as well.
                Assert.Equal(Bytes(Unit(state, 0, "rgb"), 1536), Bytes(Unit(state, 0, "drgb"), 1536));

                // An empty box, or a value above 255, is refused with a message and changes nothing.
                var rgb = Bytes(Unit(state, 0, "rgb"), 1536);
                // An empty txtG with a key click and Bank1On, then 300 with Bank2On, gives three
                // refusals; the rgb array and key 4's bank2g stay as they were.
                app.Get<TextBox>("txtG").Text = "";
                ClickAt(app, 4, 0.25);
                app.Get<Button>("BtnBank1On").PerformClick();
                app.Get<TextBox>("txtG").Text = "300";
                app.Get<Button>("BtnBank2On").PerformClick();
                // Each refusal is counted by its "0 to 255" text among the messages in app.Seen.
                Assert.Equal(3, app.Seen.Count(s => s.Contains("0 to 255")));
                Assert.Equal(rgb, Bytes(Unit(state, 0, "rgb"), 1536));
                Assert.Equal(0, app.Form.MyMacroTable[app.Form.MyCoordsTable[app.Form.devtype].sc[4]].bank2g);

                // In legacy blue/red mode the second dim factor is kept as the RGB unit's, as the first is.
                app.Click("Yes");
                app.Get<Button>("btnLegacyRGB").PerformClick();
                app.Get<NumericUpDown>("numericUpDown2").Value = 40;
                Assert.Equal(40, app.Get<int>("bank2intensityrgb"));
                app.Close();
            });
        }

        [Fact]
        public void LargeKeyMergeAndSplitSurviveWriteAndRead()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                var app = App.Start("1230", state);
                app.Get<ToolStripMenuItem>("enterLargeKeycapSetupToolStripMenuItem").PerformClick();
                Assert.True(app.Get<GroupBox>("groupBox14").Visible);
                // Ctrl-clicking two keys builds the selection list checked next; checking RBQuad
                // then merges that selection.
                CtrlClickKey(app, 1);
                CtrlClickKey(app, 2);
                Assert.Equal(new[] { 1, 2 }, app.Get<System.Collections.Generic.List<int>>("selectedkeys"));
                app.Get<RadioButton>("RBQuad").Checked = true;
                // A second merge right after: the first group is gone.
                CtrlClickKey(app, 4);
                CtrlClickKey(app, 5);
                Assert.Equal(new[] { 4, 5 }, app.Get<System.Collections.Generic.List<int>>("selectedkeys"));
                app.Get<RadioButton>("RBQuad").Checked = true;
                app.Get<ToolStripMenuItem>("exitLargeKeycapSetupToolStripMenuItem").PerformClick();
                Assert.True(app.Get<GroupBox>("groupBox1").Visible);
                // The write stores the layout in the simulated unit's memory, kept in the state
                // file, so the next start on the same file reads it back.
                app.Handler("writeDeviceToolStripMenuItem_Click");
                app.Close();

                // Read back at the next start: key 1 reaches down over key 2.
                app = App.Start("1230", state);
                var t = app.Form.MyCoordsTable[app.Form.devtype];
                // Key 1's drawn bottom y2p equals key 2's bottom and key 4's equals key 5's, so
                // both merged groups came back from the unit.
                Assert.Equal(t.y2[2], t.y2p[1]);
                Assert.Equal(t.y2[5], t.y2p[4]);
                app.Get<ToolStripMenuItem>("enterLargeKeycapSetupToolStripMenuItem").PerformClick();
                app.ClickKey(1);
                app.Get<RadioButton>("RBNone").Checked = true;
                // RBNone splits at once: key 1's drawn bottom returns to its own y2.
                Assert.Equal(t.y2[1], t.y2p[1]);
                app.Get<ToolStripMenuItem>("exitLargeKeycapSetupToolStripMenuItem").PerformClick();
                app.Handler("writeDeviceToolStripMenuItem_Click");
                app.Close();

                app = App.Start("1230", state);
                t = app.Form.MyCoordsTable[app.Form.devtype];
                Assert.Equal(t.y2[1], t.y2p[1]);
                // After the split is written and read back, key 1's macro string holds no "A0".
                Assert.DoesNotContain("A0", app.Form.MyMacroTable[t.sc[1]].macroj);
                app.Close();

                // Cancel at the overwrite warning (two keys, then four) and a refused merge leave the
                // merge option unchecked.
                app = App.Start("1230");
                // Keys 7, 9, 10 and 12 each get ChkMulti1 checked and OK, so each holds content
                // that a merge covering it would overwrite.
                foreach (var k in new[] { 7, 9, 10, 12 })
                {
                    app.ClickKey(k);
                    app.Get<CheckBox>("ChkMulti1").Checked = true;
                    app.Handler("BtnOK_Click");
                }
                app.Get<ToolStripMenuItem>("enterLargeKeycapSetupToolStripMenuItem").PerformClick();
                var quad = app.Get<RadioButton>("RBQuad");
                foreach (var keys in new[] { new[] { 9, 12 }, new[] { 7, 8, 10, 11 }, new[] { 8, 9, 11, 12 } })
                {
                    app.ClickKey(keys[0]);
                    foreach (var k in keys.Skip(1)) CtrlClickKey(app, k);
                    Assert.Equal(keys, app.Get<System.Collections.Generic.List<int>>("selectedkeys"));
                    app.Click("Cancel");
                    quad.Checked = true;
                    Assert.False(quad.Checked);
                }
                // One message per attempt: two warnings and the refusal.
                Assert.Equal(3, app.Seen.Count);
                app.Close();
            });
        }

        [Fact]
        public void Rs232bTextNotationsAndSettingsAndTheJoystickSettings()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                var app = App.Start("1220", state);
                app.ClickKey(1);
                var press = app.Get<TextBox>("txtRS232bPress");
                var release = app.Get<TextBox>("txtRS232bRelease");
                app.Get<RadioButton>("rbHex").Checked = true;
                press.Text = "41, 42, 0D";
                release.Text = "43";
                // Typing in hex rewrites the key's macro string at once; the typed bytes 41 42 0D
                // and 43 appear at its end.
                Assert.Equal("07 01 FC 02 D8 00 41 42 0D 43", app.Form.MyMacroTable[app.Get<int>("currentsc")].macroj);
                app.Get<RadioButton>("rbAscii").Checked = true;
                // Switching notation shows the same bytes: 41 42 0D is "AB\r" in ASCII and 65, 66,
                // 13 in decimal.
                Assert.Equal(new[] { "AB\r", "C" }, new[] { press.Text, release.Text });
                app.Get<RadioButton>("rbDec").Checked = true;
                Assert.Equal(new[] { "65, 66, 13", "67" }, new[] { press.Text, release.Text });
                // An empty key shows both boxes empty. Key 2 gets release text only, ending with a
                // serial command block (FC 02 D8 00) that no notation shows; key 3 is typed in and
                // emptied again, which leaves it empty.
                var table = app.Form.MyMacroTable;
                app.ClickKey(2);
                Assert.Equal(new[] { "", "" }, new[] { press.Text, release.Text });
                // 252, 2, 216, 0 in decimal are FC 02 D8 00; they stay in macroj but every view
                // leaves them out, so ASCII shows only "xy" (120, 121).
                release.Text = "120, 121, 252, 2, 216, 0";
                Assert.Equal("04 06 FC 02 D8 00 78 79 FC 02 D8 00", table[app.Get<int>("currentsc")].macroj);
                app.Get<RadioButton>("rbAscii").Checked = true;
                Assert.Equal(new[] { "", "xy" }, new[] { press.Text, release.Text });
                app.ClickKey(3);
                int sc3 = app.Get<int>("currentsc");
                press.Text = "7A";
                press.Text = "";
                // Typing then emptying the press box leaves key 3's macro string fully empty, not
                // a header with no bytes.
                Assert.Equal("", table[sc3].macroj);
                // Both keys are shown again.
                app.ClickKey(2);
                app.Get<RadioButton>("rbHex").Checked = true;
                Assert.Equal(new[] { "", "78, 79" }, new[] { press.Text, release.Text });
                app.ClickKey(3);
                Assert.Equal(new[] { "", "" }, new[] { press.Text, release.Text });

                // 19200 baud, odd parity, 7 data bits, 2 stop bits: sent, then read back at the next start.
                int[] picked = { 5, 1, 2, 2 };
                string[] combos = { "cboBaudRate2", "cboParity2", "cboDataBits", "cboStopBits" };
                // The simulator's bauds table has 19200 at index 5.
                for (int i = 0; i < 4; i++) app.Get<ComboBox>(combos[i]).SelectedIndex = picked[i];
                app.Handler("btnRS232Settings2_Click");
                // Command 0x8C stores four bytes as "rs": baud and parity as their indexes, data
                // bits as the count 7, and a stop-bit byte 4 that differs from its combo index 2.
                Assert.Equal(new byte[] { 5, 1, 7, 4 }, Bytes(Unit(state, 0, "rs"), 4));
                app.Handler("writeDeviceToolStripMenuItem_Click");
                app.Close();
                app = App.Start("1220", state);
                // The next start turns what the unit holds back into the same combo indexes.
                Assert.Equal(picked, combos.Select(n => app.Get<ComboBox>(n).SelectedIndex));
                // The key reads back on the RS232b tab.
                app.ClickKey(1);
                Assert.Same(app.Get<TabPage>("tabRS232b"), app.Get<TabControl>("tabControl1").SelectedTab);
                Assert.Equal(new[] { "AB\r", "C" }, new[] { app.Get<TextBox>("txtRS232bPress").Text, app.Get<TextBox>("txtRS232bRelease").Text });
                app.ClickKey(2);
                Assert.Equal(new[] { "", "xy" }, new[] { app.Get<TextBox>("txtRS232bPress").Text, app.Get<TextBox>("txtRS232bRelease").Text });
                app.ClickKey(3);
                // Key 3 was emptied before the write, so it reads back with macrotype -1.
                Assert.Equal(-1, app.Form.MyMacroTable[sc3].macrotype);
                // A typed baud rate is no choice: Set sends nothing.
                var baud = app.Get<ComboBox>("cboBaudRate2");
                app.Form.Activate();
                baud.Focus();
                baud.SelectAll();
                // xdotool types into the focused combo box; free text leaves SelectedIndex at -1.
                Process.Start("xdotool", "type 12345").WaitForExit();
                app.Pump(300);
                Assert.Equal(-1, baud.SelectedIndex);
                app.Handler("btnRS232Settings2_Click");
                // The "rs" bytes still match the earlier send.
                Assert.Equal(new byte[] { 5, 1, 7, 4 }, Bytes(Unit(state, 0, "rs"), 4));
                app.Close();

                // The joystick's settings button opens Form8, whose OK sends the twist.
                state = Path.GetTempFileName();
                // Pid 1606 is 0x646, inside the simulator's joystick range, whose descriptor
                // carries orientation and twist.
                app = App.Start("1606", state);
                // The queued answer expects a Form8: it sets twist 3 and presses OK.
                app.Answers.Enqueue(f => { ((Form8)f).nudTwist.Value = 3; ((Form8)f).btnOK.PerformClick(); });
                app.Handler("btnJoystickSettings_Click");
                Assert.Contains("Joystick Settings: ", app.Seen);
                // The simulator stores command 0x95's byte as "twist", so OK must have sent it.
                Assert.Equal(3, Bytes(Unit(state, 0, "twist"), 1)[0]);
                app.Close();
            });
        }
    }
}
