/*
 * xUnit tests that drive the main form through the App helper. Each test starts the program with a
 * string of simulated unit pids, empty for none or "1200,1200" for two units, and sometimes a
 * state file. It queues answers for the dialogs a call will open, then invokes form handlers by
 * name. It checks form fields, the messages seen, unit arrays read back through Unit, or the text
 * an external opener logged. The queued answers are used in the order the dialogs appear, so each
 * one must be queued before the call that raises its dialog.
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
    /// <summary>Layout files, offline work and the File, Tools and Help menu jobs.</summary>
    public class FileAndMenuTests
    {
        // A layout of the general keypad in SaveFile's format: keys 1 and 4 on layer 1, key 1 on layer 2, backlights.
        const string Layout = "D\"Sim Keypad 12\"\nG {xx}\nL1 {\n00 {03 00 04 FE 04}\n08 {03 00 05 FE 05}\n}\nL2 {\n00 {03 00 06 FE 06}\n}\n"
            + "Backlighting {\nBank1 Intensity=200\nBank2 Intensity=100\n00 B1=1\n01 B2=1\n}\n";

        static string Write(string name, string text)
        {
            // Each call makes a fresh folder named by a new GUID, so files of the same name in
            // different tests never collide.
            string dir = Path.Combine(Path.GetTempPath(), "tellanor-files-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Newlines become the platform's own, so the text can be compared exactly with what
            // the program writes.
            File.WriteAllText(Path.Combine(dir, name), text.Replace("\n", Environment.NewLine));
            return Path.Combine(dir, name);
        }

        // Answers the next file dialog as a user would: types the path into its file name box and clicks Open or Save.
        static void FileDialog(App app, string path, string button) => app.Answers.Enqueue(f =>
        {
            // Only the editable (DropDown-style) combo box receives the path. The button is
            // matched by its visible text, and First throws if no button matches, which fails the
            // test.
            foreach (Control c in f.Controls)
                if (c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown) c.Text = path;
            f.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
        });

        /// <summary>
        /// Reads the byte at index at from a hex string. The state file leaves out trailing zero
        /// bytes, so a position past the end reads as "00". For example, Hex("0100", 1) gives "00",
        /// and Hex("01", 33) also gives "00" because 2 is shorter than 68.
        /// </summary>
        static string Hex(string hex, int at) => hex.Length >= 2 * at + 2 ? hex.Substring(2 * at, 2) : "00";

        // What the opener stand-in (stubs/opener, put on PATH as the README's start command does) was asked to open by a handler.
        static string Opened(string handler)
        {
            // Walks up from the exe's folder until one contains stubs/opener. The path is then
            // appended with ':', the Unix PATH separator.
            string dir = Path.GetDirectoryName(Application.ExecutablePath);
            while (!Directory.Exists(Path.Combine(dir, "stubs", "opener"))) dir = Path.GetDirectoryName(dir);
            Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH") + ":" + Path.Combine(dir, "stubs", "opener"));
            // The log starts empty, and the loop below keeps pumping messages until something is
            // written or 100 rounds of Pump(50) pass.
            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("TELLANOR_OPENED", log);
            var app = App.Start("");
            try
            {
                app.Handler(handler);
                for (int i = 0; i < 100 && File.ReadAllText(log) == ""; i++) app.Pump(50);
                // Trim removes the trailing newline the opener writes after its line.
                return File.ReadAllText(log).Trim();
            }
            finally { app.Close(); }
        }

        [Fact]
        public void NewOffersToSaveTheChangedFileThenClearsTheLayout()
        {
            App.Run(() =>
            {
                var app = App.Start("");
                string file = Write("layout.txt", Layout);
                FileDialog(app, file, "Open");
                app.Handler("openToolStripMenuItem_Click");
                // Editing key 1 and setting changes makes New ask to save first. The queued Yes
                // answers that prompt, so the file is rewritten with a 01 entry before the table
                // is cleared.
                app.Form.MyMacroTable[1].macroj = "03 00 07 FE 07";
                app.Set("changes", true);
                app.Click("Yes");
                app.Handler("newToolStripMenuItem_Click");
                Assert.Contains("01 {03 00 07 FE 07}", File.ReadAllText(file));
                Assert.All(app.Form.MyMacroTable, m => Assert.Equal("", m.macroj));
                Assert.Equal("", app.Get<string>("selectedfile"));
                // With no file selected, the caption falls back to the form's plain title.
                Assert.Equal(app.Form.title, app.Form.Text);
                app.Close();
            });
        }

        [Fact]
        public void OpenWithNoUnitPicksTheDefinitionByNameAndWorksOffline()
        {
            App.Run(() =>
            {
                var app = App.Start("");
                // Keys 02 to 06: a focus lock with no release part, a long one (FF header) likewise,
                // a pin command, a long one whose FC 04 AA block brings it under 255 bytes, a lone focus lock.
                string codes = string.Join(" ", Enumerable.Repeat("04", 252));
                FileDialog(app, Write("layout.txt", Layout.Replace("08 {", "02 {09 00 FC 04 A0 02 00 01 04 FE 04}\n03 {FF 01 02 00 FC 04 A0 02 00 01 "
                    + codes + "}\n04 {05 00 FC 03 B5 03 01}\n05 {FF 01 02 00 FC 04 AA 01 02 03 " + codes + "}\n06 {06 00 FC 04 A0 02 00 01}\n08 {")), "Open");
                app.Handler("openToolStripMenuItem_Click");
                // No unit is attached, so the definition is picked by the name in the D line, and
                // the label marks the session as offline.
                Assert.Equal("Device: Sim Keypad 12 (offline)", app.Get<ToolStripLabel>("toolStripLabel1").Text);
                // Key 05's entry is expected to read as FC 00 followed by the 252 codes, with none
                // of the bytes that came before them.
                Assert.Equal("FC 00 " + codes, app.Form.MyMacroTable[5].macroj);
                Assert.True(app.Get<bool>("workingoffline"));
                var t = app.Form.MyMacroTable;
                // Layer-2 entries start at layer2offset in the single macro table, so the file's
                // L2 key 00 is found at t[l2].
                int l2 = app.Form.MyCoordsTable[app.Form.devtype].layer2offset;
                Assert.Equal(new[] { "03 00 04 FE 04", "03 00 05 FE 05", "03 00 06 FE 06" }, new[] { t[0].macroj, t[8].macroj, t[l2].macroj });
                Assert.Equal(new[] { 1, 1 }, new[] { t[0].bank1, t[1].bank2 });
                app.ClickKey(4);
                Assert.Equal("Macro for: Button 4, Layer: 1", app.Get<GroupBox>("groupBox1").Text);
                // An RS232 unit's layout offline: its settings buttons have no unit to set.
                FileDialog(app, Write("rs232.txt", "D\"Sim RS232 Keypad\"\nG {xx}\nL1 {\n00 {03 00 04 FE 04}\n}\n"), "Open");
                app.Handler("openToolStripMenuItem_Click");
                Assert.Equal("Device: Sim RS232 Keypad (offline)", app.Get<ToolStripLabel>("toolStripLabel1").Text);
                // With no unit to talk to, these handlers only have to return without throwing.
                app.Handler("BtnBaud_Click");
                app.Handler("BtnParity_Click");
                app.Close();
            });
        }

        [Fact]
        public void OpenABacklightFileWithAUnitSetsItsLeds()
        {
            App.Run(() =>
            {
                string state = Path.GetTempFileName();
                // Unit reads a named byte array of one unit back from this state file as a hex
                // string.
                var app = App.Start("1200", state);
                FileDialog(app, Write("lights.bkl", "D\"Sim Keypad 12\"\nBacklighting {\nBank1 Intensity=200\nBank2 Intensity=100\n00 B1=1\n01 B2=1\n}\n"), "Open");
                // This is queued before the open so it answers the hardware-default prompt, which
                // makes the unit copy its live LEDs into dled.
                app.Click("Yes");  // make it the hardware default
                app.Handler("openToolStripMenuItem_Click");
                string led = Unit(state, 0, "led");
                Assert.Equal("01", Hex(led, 0));   // key 1's bank 1 LED
                Assert.Equal("01", Hex(led, 33));  // key 2's bank 2 LED
                // C8 and 64 are the intensities 200 and 100 from the two Bank lines, in that
                // order.
                Assert.Equal("C864", Unit(state, 0, "int"));
                Assert.Equal(led, Unit(state, 0, "dled"));

                // A file of another unit, refused: the open file and its table stay.
                string file = app.Get<string>("selectedfile");
                // bank1 is later asserted to be 1, so the unchanged check that follows cannot pass
                // on a default zero.
                int bank1 = app.Form.MyMacroTable[0].bank1;
                app.Click("No");  // do not save the lights file
                FileDialog(app, Write("lcd.txt", Layout.Replace("Sim Keypad 12", "Sim LCD Keypad")), "Open");
                app.Click("No");
                app.Handler("openToolStripMenuItem_Click");
                Assert.Contains(app.Seen, m => m.Contains("File does not match connected device."));
                Assert.Equal(file, app.Get<string>("selectedfile"));
                Assert.Equal(1, bank1);
                // The refused open must leave the table exactly as it was.
                Assert.Equal(bank1, app.Form.MyMacroTable[0].bank1);
                app.Close();
            });
        }

        [Fact]
        public void SaveToFileWritesWhatOpenReads()
        {
            App.Run(() =>
            {
                var app = App.Start("");
                string file = Write("layout.txt", Layout);
                FileDialog(app, file, "Open");
                app.Handler("openToolStripMenuItem_Click");
                string saved = Path.Combine(Path.GetDirectoryName(file), "saved.txt");
                FileDialog(app, saved, "Save");
                app.Handler("saveasToolStripMenuItem_Click");
                // Exact equality means saving produces the same lines, order and spacing that were
                // parsed.
                Assert.Equal(Layout.Replace("\n", Environment.NewLine), File.ReadAllText(saved));
                app.Close();
            });
        }

        [Fact]
        public void ClosingAsksToWriteUnwrittenMacrosToTheUnit()
        {
            App.Run(() =>
            {
                string state = Path.GetTempFileName();
                var app = App.Start("1200", state);
                app.ClickKey(3);
                app.Get<CheckBox>("ChkOtherCustom").Checked = true;
                app.Get<TextBox>("TxtCustom").Text = "03 00 04 FE 04";
                // BtnOK stores the macro in the table only, so the unit's memory still lacks it
                // and closing has something to ask about.
                app.Handler("BtnOK_Click");
                // A look at another key, then at the other layer, leaves the edit unwritten; the
                // user cancels the first close and answers Yes to the second; once written, closing
                // asks nothing.
                app.ClickKey(1);
                app.Handler("BtnCancel_Click");
                var e = new FormClosingEventArgs[3];
                // There are three closes. The first answers Cancel, and the second switches to
                // layer 2 and answers Yes. The third asks nothing, so the prompt count goes 1, 2,
                // 2, which is Math.Min(i + 1, 2).
                foreach (var (i, answer) in new[] { (0, "Cancel"), (1, "Yes"), (2, "") })
                {
                    if (i == 1) app.Get<ToolStripComboBox>("CboLayer").SelectedIndex = 1;
                    if (answer != "") app.Click(answer);
                    e[i] = new FormClosingEventArgs(CloseReason.UserClosing, false);
                    app.Call("Form1_FormClosing", app.Form, e[i]);
                    Assert.Equal(Math.Min(i + 1, 2), app.Seen.Count(s => s.Contains("There are unwritten macros.")));
                }
                // Cancel is true after Cancel, still true after the Yes that wrote the macros, and
                // false only for the third close.
                Assert.Equal(new[] { true, true, false }, e.Select(x => x.Cancel));
                // This is the custom macro's bytes with the spaces removed, found in unit 0's
                // memory.
                Assert.Contains("030004FE04", Unit(state, 0, "mem"));
                app.Close();
            });
        }

        [Fact]
        public void LayerSwitchEditsTheKeyOnTheOtherLayer()
        {
            App.Run(() =>
            {
                var app = App.Start("1200");
                app.ClickKey(4);
                int sc = app.Get<int>("currentsc");
                app.Get<ToolStripComboBox>("CboLayer").SelectedIndex = 1;
                // Switching layers moves the current code by layer2offset while keeping the same
                // button.
                Assert.Equal(sc + app.Form.MyCoordsTable[app.Form.devtype].layer2offset, app.Get<int>("currentsc"));
                Assert.Equal("Macro for: Button 4, Layer: 2", app.Get<GroupBox>("groupBox1").Text);
                app.Close();
            });
        }

        [Fact]
        public void ProgramAllMakesEveryKeyTypeItsNumber()
        {
            App.Run(() =>
            {
                var app = App.Start("1200");
                // Confirms the fill-all prompt before the handler runs.
                app.Click("Yes");
                app.Handler("fillAllKeysToolStripMenuItem_Click");
                var c = app.Form.MyCoordsTable[app.Form.devtype];
                var t = app.Form.MyMacroTable;
                // In HID usage codes, 1E, 1F and 27 are the digits 1, 2 and 0. Key 10 types 1 then
                // 0, and key 12 types 1 then 2. The leading 03 or 06 counts the bytes after the
                // 00.
                Assert.Equal("03 00 1E FE 1E", t[c.sc[1]].macroj);
                Assert.Equal("06 00 1E FE 1E 27 FE 27", t[c.sc[10]].macroj);
                Assert.Equal("06 00 1E FE 1E 1F FE 1F", t[c.sc[12]].macroj);
                app.Close();
            });
        }

        [Fact]
        public void DuplicateModeWritesTheOpenedFileToEachUnitSelected()
        {
            App.Run(() =>
            {
                string state = Path.GetTempFileName();
                var app = App.Start("1200,1200", state);
                // Answers the unit picker by selecting the given row and pressing its OK button.
                var pick = new Action<int>(row => app.Answers.Enqueue(f => { var f2 = (Form2)f; f2.listBox1.SelectedIndex = row; f2.btnOK.PerformClick(); }));
                pick(0);
                app.Call("Enumerate");
                FileDialog(app, Write("layout.txt", Layout), "Open");
                // Turns duplicate mode on, so each save writes the opened file to whichever unit
                // is selected at that moment.
                app.Get<ToolStripMenuItem>("duplicateModeToolStripMenuItem").PerformClick();
                app.Handler("saveToolStripMenuItem_Click");
                pick(1);
                app.Call("Enumerate");
                Assert.Equal(1, app.Get<int>("selecteddevice"));
                app.Handler("saveToolStripMenuItem_Click");
                Assert.Contains("030004FE04", Unit(state, 0, "mem"));
                // Both units end with identical memory, so the second save wrote the same file to
                // unit 1.
                Assert.Equal(Unit(state, 0, "mem"), Unit(state, 1, "mem"));
                app.Close();
            });
        }

        [Fact]
        public void KvmUnitIsToldToUseDeviceInformationWhoseExitKvmButtonOpensForm7()
        {
            App.Run(() =>
            {
                // Pid 1362 is the one the unit library always reports as a keyboard-only (KVM)
                // unit.
                var app = App.Start("1362");
                Assert.Contains(app.Seen, s => s.StartsWith("Device in KVM Mode: KVM device connected."));
                app.Answers.Enqueue(f => { ((Form5)f).btnExitKVM.PerformClick(); f.Close(); });
                bool okShown = false;
                // The second answer handles Form7, which opens after Form5's Exit KVM button. It
                // clicks Yes, records whether OK then shows, and clicks OK.
                app.Answers.Enqueue(f => { ((Form7)f).btnYes.PerformClick(); okShown = ((Form7)f).btnOK.Visible; ((Form7)f).btnOK.PerformClick(); });
                app.Handler("deviceInfoToolStripMenuItem_Click");
                // 1523 is the vendor id 0x05F3 written in decimal.
                Assert.Equal("1523/1362 (KVM mode)", app.Program.form5.lblVidPid.Text);
                Assert.Contains("Exit KVM Mode: ", app.Seen);
                Assert.Contains("small hole", app.Program.form7.lblMessage.Text);
                Assert.True(okShown);
                Assert.Equal(DialogResult.Cancel, app.Program.form7.DialogResult);  // closed by OK
                app.Close();
            });
        }

        [Fact]
        public void HelpOpensHelpHtmlBesideTheExe()
        {
            App.Run(() => Assert.Equal("opened: " + Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "help.html"), Opened("helpToolStripMenuItem1_Click")));
        }

        [Fact]
        public void ExploreOpensTheProgramsLocalAppDataFolder()
        {
            string dir = "";
            App.Run(() => dir = Opened("exploreToolStripMenuItem_Click"));
            // The folder is a subfolder of SolbeTor under local application data, and the next
            // line checks that it exists on disk.
            Assert.StartsWith("opened: " + Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolbeTor") + Path.DirectorySeparatorChar, dir);
            Assert.True(Directory.Exists(dir.Substring("opened: ".Length)));
        }

        [Fact]
        public void AboutShowsTheAboutBox()
        {
            App.Run(() =>
            {
                var app = App.Start("");
                app.Handler("aboutToolStripMenuItem_Click");
                var about = Application.OpenForms.OfType<AboutBox1>().Single();
                Assert.True(about.Visible);
                // The about box must show this exact version text in one of its controls.
                Assert.Contains("Version 1.0.6.3", about.Controls.Cast<Control>().Select(c => c.Text));
                about.Close();
                app.Close();
            });
        }

        [Fact]
        public void AbsoluteMouseCalStartsTheCalibrationProgram()
        {
            App.Run(() =>
            {
                var app = App.Start("");
                app.Handler("absoluteMouseCalToolStripMenuItem_Click");
                string exe = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "AbsoluteMouseCalibration.exe");
                // This matches the PPid line in /proc/<pid>/status, so only child processes of the
                // test process are matched.
                string me = "PPid:\t" + Process.GetCurrentProcess().Id + "\n", pid = null;
                // The stand-in, started by this process: found in /proc, then ended by its id.
                for (int i = 0; i < 100 && pid == null; i++, app.Pump(50))
                    pid = Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(d => d.All(char.IsDigit)).FirstOrDefault(d =>
                    {
                        // Processes can exit or deny reads between listing and reading, so any
                        // read failure just skips that entry.
                        try { return File.ReadAllText("/proc/" + d + "/cmdline").Contains(exe) && File.ReadAllText("/proc/" + d + "/status").Contains(me); }
                        catch { return false; }
                    });
                Assert.NotNull(pid);
                // Ending the child keeps the calibration program from outliving the test.
                Process.GetProcessById(int.Parse(pid)).Kill();
                app.Close();
            });
        }
    }
}
