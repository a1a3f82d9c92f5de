using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static TellaNor.Tests.App;

namespace TellaNor.Tests
{
    /// <summary>The unit jobs (select, read, write, blink, device information, endpoint), checked in the stand-in's state file.</summary>
    public class UnitTests
    {
        [Fact]
        public void PicksOneOfSeveralUnitsInForm2()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                // Form2 opens inside Start (form1's Load).
                var app = App.Start("1200,1210", state, a => a.Answers.Enqueue(f =>
                {
                    ((Form2)f).listBox1.SelectedIndex = 1;
                    ((Form2)f).btnOK.PerformClick();
                }));
                Assert.Equal(1, app.Get<int>("selecteddevice"));
                Assert.Equal("Sim RGB Keypad 12 | " + Bytes(Unit(state, 1, "uid"), 1)[0], app.Get<ComboBox>("CboDevices2").Text);

                // A re-listing while Change Endpoints is open, whose picker is closed without a choice.
                Exception thrown = null;
                app.Answers.Enqueue(f => { try { app.Call("Enumerate"); } catch (Exception e) { thrown = e; } });
                app.Click("Cancel");
                app.Handler("convertToolStripMenuItem_Click");
                Assert.Null(thrown);
                Assert.Equal(-1, app.Get<int>("selecteddevice"));
                app.Close();

                // A unit that answers 0xFF to the unit id query is listed as "| -1" and gets its data callback back.
                File.WriteAllText(state, "unit=1:1200 pid=1200 uid=FF\n");
                app = App.Start("1200,1200", state);
                Assert.EndsWith("| -1", app.Get<ComboBox>("CboDevices2").Items[1].ToString());
                Assert.False(app.Form.devices[1].callNever);
                app.Close();
            });
        }

        [Fact]
        public void SavedMacrosComeBackOnReadAndAfterRestart()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                var app = App.Start("1200", state);
                var table = app.Form.MyMacroTable;
                // The last two hold FC as a value, not as a block: a mouse move of 4 to the left, a 2520 ms delay.
                var macros = new[] { "03 00 05 FE 05", "02 02 F4 FC F4 00", "05 00 05 FD FC FE 05" };
                var scs = new int[macros.Length];
                for (int k = 0; k < macros.Length; k++)
                {
                    app.ClickKey(k + 2);
                    scs[k] = app.Get<int>("currentsc");
                }
                for (int k = 0; k < macros.Length; k++)
                {
                    table[scs[k]].macroj = macros[k];
                    table[scs[k]].macrotype = k == 1 ? 106 : 0;
                }
                app.Handler("saveToolStripMenuItem_Click");
                // The unit's memory: each key's pointer (keymap at 0) leads to its macro bytes.
                var mem = Bytes(Unit(state, 0, "mem"), 65536);
                for (int k = 0; k < macros.Length; k++)
                {
                    int ptr = mem[2 * scs[k]] | mem[2 * scs[k] + 1] << 8;
                    Assert.Equal(macros[k], string.Join(" ", mem.Skip(ptr).Take((macros[k].Length + 1) / 3).Select(b => b.ToString("X2"))));
                    table[scs[k]].macroj = "";
                }

                app.Handler("readDeviceToolStripMenuItem_Click");
                Assert.Equal(macros, scs.Select(sc => table[sc].macroj));
                app.Close();

                app = App.Start("1200", state);
                Assert.Equal(macros, scs.Select(sc => app.Form.MyMacroTable[sc].macroj));
                // A press with no release after the FC delay is still a stuck key.
                app.Form.MyMacroTable[scs[2]].macroj = "03 00 05 FD FC";
                app.Click("No");
                app.Handler("saveToolStripMenuItem_Click");
                Assert.Contains(app.Seen, s => s.Contains("Stuck keys detected on : Button 4, 1."));
                app.Close();
            });
        }

        [Fact]
        public void BlinksTheLedOfMonoAndRgbUnits()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                var app = App.Start("1200", state);
                var flash = app.Get<ToolStripMenuItem>("FlashtoolStripMenuItem");
                flash.PerformClick();
                Assert.Equal(2, Bytes(Unit(state, 0, "ind"), 8)[6]);  // green indicator flashing
                flash.PerformClick();
                Assert.Equal(1, Bytes(Unit(state, 0, "ind"), 8)[6]);
                app.Close();

                // The RGB unit blinks by turning its LEDs off and back on: its colours and intensities go dark, then come back.
                File.WriteAllText(state, "unit=0:1210 pid=1210 rgb=FF00000000FF rgbint=0905\n");
                app = App.Start("1210", state);
                Func<string> lit = () => Unit(state, 0, "rgb") + "/" + Unit(state, 0, "rgbint");
                string before = lit();
                flash = app.Get<ToolStripMenuItem>("FlashtoolStripMenuItem");
                flash.PerformClick();
                app.Pump(700);
                Assert.NotEqual(before, lit());
                flash.PerformClick();
                Assert.Equal(before, lit());
                app.Close();
            });
        }

        [Fact]
        public void DeviceInformationShowsTheUnit()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                File.WriteAllText(state, "unit=0:1200 pid=1200 uid=07 sn=0C22384E0910\n");
                var app = App.Start("1200", state);
                app.Handler("deviceInfoToolStripMenuItem_Click");
                var f5 = app.Program.form5;
                Assert.Contains("Device Information: ", app.Seen);
                Assert.Equal("1523/1200", f5.lblVidPid.Text);
                Assert.Equal("40", f5.lblFirmware.Text);
                Assert.Equal("7", f5.lblUnitID5.Text);
                Assert.Equal("1", f5.lblOEMId.Text);
                Assert.Equal("123456780916", f5.lblsgid.Text);  // the serial bytes in decimal, two digits each
                Assert.Equal(f5.lblsgid.Text, f5.lblSN.Text);
                app.Close();
            });
        }

        [Fact]
        public void ChangesTheEndpointToTheModePickedInForm3()
        {
            App.Run(() =>
            {
                var state = Path.GetTempFileName();
                // The user takes a while in the picker that the re-listing opens over Please Wait,
                // which is left to close itself.
                bool switched = false, closedItself = false;
                App app = null;
                Action<Form> answer = f =>
                {
                    if (f is Form2 f2) { if (switched) app.Pump(3500); f2.listBox1.SelectedIndex = 0; f2.btnOK.PerformClick(); }
                    if (f is Form3 f3) { f3.listBox1.SelectedIndex = 1; f3.btnOK.PerformClick(); switched = true; }
                    if (f is Form4) { for (int i = 0; i < 50 && f.Visible; i++) app.Pump(100); closedItself = !f.Visible; }
                };
                app = App.Start("1200,1210", state, a => a.Answers.Enqueue(answer));
                for (int i = 0; i < 3; i++) app.Answers.Enqueue(answer);
                app.Handler("convertToolStripMenuItem_Click");
                Assert.StartsWith("1201 |", app.Program.form3.listBox1.Items[1].ToString());
                Assert.Contains("Please Wait: ", app.Seen);
                Assert.True(closedItself);
                Assert.Equal("1201", Unit(state, 0, "pid"));
                app.Pump(1500);  // the unit re-attaches in its new mode and the program enumerates it
                Assert.Equal(1201, app.Form.devices[app.Get<int>("selecteddevice")].Pid);
                app.Close();
            });
        }
    }
}
