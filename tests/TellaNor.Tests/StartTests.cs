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
                Assert.Matches(@"^.+ \| 0$", combo.Text);
                Assert.NotNull(app.Get<PictureBox>("pictureBox1").Image);
                app.ClickKey(1);
                Assert.True(app.Get<TabPage>("tabKeys").Enabled);
                Assert.True(app.Get<TabPage>("tabMouse").Enabled);
                Assert.NotNull(app.Program.form2);
                Assert.NotNull(app.Program.form8.program);
                app.Close();
            });
        }
    }
}
