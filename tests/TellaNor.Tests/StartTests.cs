/*
 * Starts the program against simulated units and checks the selected unit. After a one-unit start,
 * the device combo lists and selects it, its picture loads, and picking a key enables the key and
 * mouse tabs. A second start checks the RS-232 flag as the simulated unit list changes.
 */
using System.Windows.Forms;
using Xunit;

namespace TellaNor.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartListsSelectsAndShowsTheSimulatedUnit()
        {
            App.Run(() =>
            {
                var app = App.Start("1200");
                var combo = app.Get<ComboBox>("CboDevices2");
                Assert.Single(combo.Items);
                Assert.Equal(0, combo.SelectedIndex);
                // The entry reads the unit name, a bar, then the unit id, which is 0 here.
                Assert.Matches(@"^.+ \| 0$", combo.Text);
                Assert.NotNull(app.Get<PictureBox>("pictureBox1").Image);
                app.ClickKey(1);
                Assert.True(app.Get<TabPage>("tabKeys").Enabled);
                Assert.True(app.Get<TabPage>("tabMouse").Enabled);
                Assert.NotNull(app.Program.form2);
                Assert.NotNull(app.Program.form8.program);
                combo.SelectedIndex = -1;  // the combo's selection cleared: no device type, the unit stays selected
                Assert.Equal(-1, app.Form.devtype);
                Assert.Equal(0, app.Get<int>("selecteddevice"));
                app.Close();

                // The five-mode keypad (RS-232 assumed) is swapped for the three-mode one, which takes its slot.
                app = App.Start("1220");
                Assert.True(app.Get<bool>("hasrs232"));
                // The re-listing in Enumerate takes its units from this variable.
                System.Environment.SetEnvironmentVariable("TELLANOR_SIM_PIDS", "1200");
                app.Call("Enumerate");
                Assert.False(app.Get<bool>("hasrs232"));
                app.Close();
            });
        }
    }
}
