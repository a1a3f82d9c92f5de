/*
 * Shows a fixed dialog asking whether to leave KVM mode, and acts on program.form1's kvmexit
 * value, which it both reads and writes. When kvmexit is 1, Yes replaces the answer buttons with
 * OK and shows unplug instructions chosen by thispid. When it is 2, Yes sets it to 3 and closes.
 * No always clears kvmexiting and resets 2 to 0; program must be assigned before any button is
 * clicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TellaNor
{
    public class Form7 : Form
    {
        /// <summary>
        /// Both answer handlers dereference this without checking, so a null value throws when Yes
        /// or No is clicked.
        /// </summary>
        public Program program;
        /// <summary>
        /// Picks the instruction text in btnYes_Click; a value not listed there gets the Scroll
        /// Lock instructions.
        /// </summary>
        public int thispid;
        private IContainer components;
        public Label lblMessage;
        public Button btnOK;
        public Button btnNo;
        public Button btnYes;

        public Form7()
        {
            this.InitializeComponent();
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            if (this.program.form1.kvmexit == 1)
            {
                // Both answers are disabled so the instructions, once shown, cannot be answered
                // again; OK takes No's place to acknowledge them.
                this.btnNo.Enabled = false;
                this.btnYes.Enabled = false;
                this.btnOK.Visible = true;
                // OK moves from its designer position (341, 89) to No's (342, 118).
                this.btnOK.Location = this.btnNo.Location;
                // Only the default instructions use the keypress sequence, so each thispid branch
                // below clears this; for example 1270 leaves kvmexiting untouched.
                bool scrollLockSteps = true;
                string message = "OK, to exit KVM mode please unplug the device. Replug it and immediately after tap the Scroll Lock key approximately 10-15 times until beep is heard.";
                if (this.thispid == 1362)
                {
                    message = "OK, to exit KVM mode please unplug the device. Locate the small hole on the right end of the device. Using a paper clip or similar item depress the switch while simultaneously replugging the device.";
                    scrollLockSteps = false;
                }
                else if (this.thispid == 1236 || this.thispid == 1238 || this.thispid == 1240)
                {
                    message = "OK, to exit KVM mode please unplug the device. Locate the program switch on the top of the device. Hold the program switch down while simultaneously replugging the device.";
                    scrollLockSteps = false;
                }
                else if (this.thispid == 1270)
                {
                    message = "OK, to exit KVM mode please unplug the device. Locate the program switch on the left side of the device. Place the program switch in the up position toward the USB cord.";
                    scrollLockSteps = false;
                }
                else if (this.thispid == 1284)
                {
                    message = "OK, to exit KVM mode unplug the device. Locate the program switch on the right side of the device. Hold the program switch down while simultaneously replugging the device.";
                    scrollLockSteps = false;
                }
                else if (this.thispid == 1453)
                {
                    message = "OK, to exit KVM mode unplug the device. Locate the small hole on the top of the device, ie the Resolution Switch. Using a paper clip or similar item depress the switch while simultaneously replugging the device. This process will not affect the resolution.";
                    scrollLockSteps = false;
                }
                // This is the only place the dialog sets kvmexiting, and other branches don't
                // reset it, so an earlier true value stays.
                if (scrollLockSteps)
                    this.program.form1.kvmexiting = true;
                this.lblMessage.Text = message;
            }
            else
            {
                // A kvmexit other than 1 or 2 makes Yes do nothing and keeps the dialog open.
                if (this.program.form1.kvmexit != 2)
                    return;
                this.program.form1.kvmexit = 3;
                this.program.form1.kvmexiting = false;
                this.Close();
            }
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            this.program.form1.kvmexiting = false;
            // Only state 2 is reset to 0; other states keep their value, while kvmexiting is
            // cleared in every case.
            if (this.program.form1.kvmexit != 1 && this.program.form1.kvmexit == 2)
                this.program.form1.kvmexit = 0;
            this.Close();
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
        /// btnOK starts hidden and only btnYes_Click shows it; the tab order runs Yes, No, OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.btnOK = new Button();
            this.btnNo = new Button();
            this.btnYes = new Button();
            this.SuspendLayout();
            this.lblMessage.Location = new Point(12, 19);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(404, 62);
            this.lblMessage.TabIndex = 1;
            this.lblMessage.Text = "Would you like to exit KVM mode?";
            this.btnOK.Location = new Point(341, 89);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Visible = false;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnNo.Location = new Point(342, 118);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(75, 23);
            this.btnNo.TabIndex = 5;
            this.btnNo.Text = "&No";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new EventHandler(this.btnNo_Click);
            this.btnYes.Location = new Point(261, 118);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new Size(75, 23);
            this.btnYes.TabIndex = 4;
            this.btnYes.Text = "&Yes";
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnYes.Click += new EventHandler(this.btnYes_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(431, 153);
            this.Controls.Add((Control)this.btnOK);
            this.Controls.Add((Control)this.btnNo);
            this.Controls.Add((Control)this.btnYes);
            this.Controls.Add((Control)this.lblMessage);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = nameof(Form7);
            this.Text = "Exit KVM Mode";
            this.ResumeLayout(false);
        }
    }
}
