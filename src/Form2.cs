/*
 * Lets the user choose one of several attached units and hands the choice back to Form1 only
 * through the shared field form2selection. program must be set before the box is shown, because
 * every handler reaches Form1 through it. The field flashing keeps the device index currently
 * flashed, so each new highlight first ends the previous one and closing ends the last.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TellaNor
{
    /// <summary>
    /// Unit picker shown when several units are attached. OK or a double-click stores the row in
    /// program.form1.form2selection; Cancel stores -1. The highlighted unit is flashed.
    /// </summary>
    public class Form2 : Form
    {
        public Program program;
        private IContainer components;
        public ListBox listBox1;
        public Button btnOK;
        public Button btnCancel;
        // Device index of the unit being flashed, -1 for none.
        private int flashing = -1;

        public Form2()
        {
            this.InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when no row is chosen, so OK or a double-click with nothing
            // selected stores -1 just as Cancel does.
            this.program.form1.form2selection = this.listBox1.SelectedIndex;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.program.form1.form2selection = -1;
            this.Close();
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rows follow cbotodevice, which maps a list row to its device index.
            this.program.form1.FlashDevice(this.flashing, 1);
            // FlashDevice is called with 1 on the old index before flashing changes, so the unit
            // highlighted earlier is the one passed; clearing the selection makes -1 the new
            // value.
            this.flashing = this.listBox1.SelectedIndex == -1 ? -1 : this.program.form1.cbotodevice[this.listBox1.SelectedIndex];
            this.program.form1.FlashDevice(this.flashing, 2);
        }

        private void Form2_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs however the box closes, OK and Cancel included; resetting flashing keeps the
            // next showing's first selection change from passing a stale index.
            this.program.form1.FlashDevice(this.flashing, 1);
            this.flashing = -1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listBox1 = new ListBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.listBox1.Location = new Point(12, 12);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new Size(300, 108);
            this.listBox1.TabIndex = 0;
            this.listBox1.SelectedIndexChanged += new EventHandler(this.listBox1_SelectedIndexChanged);
            this.listBox1.DoubleClick += new EventHandler(this.btnOK_Click);
            this.btnOK.Location = new Point(156, 128);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(237, 128);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(324, 163);
            this.Controls.Add((Control)this.listBox1);
            this.Controls.Add((Control)this.btnOK);
            this.Controls.Add((Control)this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = nameof(Form2);
            this.Text = "Select Device";
            this.FormClosed += new FormClosedEventHandler(this.Form2_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
