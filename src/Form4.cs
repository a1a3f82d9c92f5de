using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TellaNor
{
    /// <summary>
    /// "Please wait" box shown modally while a unit changes endpoint (command 0xCC). Nothing else
    /// closes it, so timer1 closes it a few seconds after each showing, and tries again while a
    /// box opened over it (the re-listed units' picker) keeps it open.
    /// </summary>
    public class Form4 : Form
    {
        public Program program;
        private IContainer components;
        public Label lblMessage;
        private Timer timer1;

        public Form4()
        {
            this.InitializeComponent();
        }

        private void Form4_VisibleChanged(object sender, EventArgs e)
        {
            this.timer1.Enabled = this.Visible;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.lblMessage = new Label();
            this.timer1 = new Timer(this.components);
            this.SuspendLayout();
            this.lblMessage.Location = new Point(12, 19);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(300, 40);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "Changing endpoint, please wait...";
            this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            this.timer1.Interval = 3000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(324, 78);
            this.ControlBox = false;
            this.Controls.Add((Control)this.lblMessage);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = nameof(Form4);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Please Wait";
            this.VisibleChanged += new EventHandler(this.Form4_VisibleChanged);
            this.ResumeLayout(false);
        }
    }
}
