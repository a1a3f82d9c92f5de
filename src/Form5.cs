/*
 * Shows read-only details of a unit in value labels that Form1 fills. Exit KVM Mode resets the
 * shared form7 to its opening question and shows it modally, and form3 calls the same public
 * handler. OK only closes the box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TellaNor
{
    /// <summary>
    /// Device information. Form1 fills the value labels and enables btnExitKVM only for a unit in
    /// KVM mode; Exit KVM Mode hands over to form7 (also used by form3).
    /// </summary>
    public class Form5 : Form
    {
        public Program program;
        private IContainer components;
        public Label lblVidPid;
        public Label lblFirmware;
        public Label lblUnitID5;
        public Label lblOEMId;
        public Label lblsgid;
        public Label lblSN;
        public Button btnExitKVM;
        public Button btnOK;

        public Form5()
        {
            this.InitializeComponent();
        }

        public void btnExitKVM_Click(object sender, EventArgs e)
        {
            // form7 is a singleton that its Yes step leaves with both answers disabled, so it is
            // reset to its first question before every showing.
            this.program.form1.kvmexit = 1;
            // form7 is given the PID of devices[0], so devices must hold at least one entry when
            // this runs.
            this.program.form7.thispid = this.program.form1.devices[0].Pid;
            this.program.form7.lblMessage.Text = "Would you like to exit KVM mode?";
            this.program.form7.btnYes.Enabled = true;
            this.program.form7.btnNo.Enabled = true;
            this.program.form7.btnOK.Visible = false;
            this.program.form7.ShowDialog();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Pairs captions[i] with values[i] on rows 22 pixels apart from y = 15, so both arrays
        /// must keep the same length and order; for example, Serial Number, at i = 5, sits at y =
        /// 125.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblVidPid = new Label();
            this.lblFirmware = new Label();
            this.lblUnitID5 = new Label();
            this.lblOEMId = new Label();
            this.lblsgid = new Label();
            this.lblSN = new Label();
            this.btnExitKVM = new Button();
            this.btnOK = new Button();
            this.SuspendLayout();
            Label[] values = { this.lblVidPid, this.lblFirmware, this.lblUnitID5, this.lblOEMId, this.lblsgid, this.lblSN };
            string[] captions = { "VID/PID:", "Firmware Version:", "Unit ID:", "Version:", "Serial Number String:", "Serial Number:" };
            for (int i = 0; i < values.Length; i++)
            {
                this.Controls.Add((Control)new Label { AutoSize = true, Location = new Point(12, 15 + 22 * i), Text = captions[i] });
                values[i].AutoSize = true;
                values[i].Location = new Point(140, 15 + 22 * i);
                this.Controls.Add((Control)values[i]);
            }
            this.btnExitKVM.Location = new Point(12, 150);
            this.btnExitKVM.Name = "btnExitKVM";
            this.btnExitKVM.Size = new Size(100, 23);
            this.btnExitKVM.TabIndex = 1;
            this.btnExitKVM.Text = "Exit &KVM Mode";
            this.btnExitKVM.UseVisualStyleBackColor = true;
            this.btnExitKVM.Click += new EventHandler(this.btnExitKVM_Click);
            this.btnOK.Location = new Point(237, 150);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(324, 185);
            this.Controls.Add((Control)this.btnExitKVM);
            this.Controls.Add((Control)this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = nameof(Form5);
            this.Text = "Device Information";
            this.ResumeLayout(false);
        }
    }
}
