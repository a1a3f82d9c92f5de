/*
 * Dialog that copies two values from program.form1 into its spin boxes whenever it becomes visible
 * and, on OK, passes the edited values back through form1's two setter calls before closing. The
 * program field must be assigned before the first showing, because the visibility handler reads
 * through it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TellaNor
{
    /// <summary>
    /// Joystick settings. Each showing loads zaxiszrot and joyorientation as the last descriptor
    /// read left them; OK sends both to the selected unit.
    /// </summary>
    public class Form8 : Form
    {
        public Program program;
        private IContainer components;
        public NumericUpDown nudTwist;
        public NumericUpDown nudOrientation;
        public Button btnOK;
        public Button btnCancel;

        public Form8()
        {
            this.InitializeComponent();
        }

        private void Form8_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged also fires when the dialog closes, and this return keeps that from
            // reloading the boxes.
            if (!this.Visible)
                return;
            // Assigning Value throws if the stored value falls outside 0 to 255, the range set in
            // InitializeComponent.
            this.nudTwist.Value = this.program.form1.zaxiszrot;
            this.nudOrientation.Value = this.program.form1.joyorientation;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The handle is read once, so both settings go to the same unit.
            int hnd = this.program.form1.selecteddevice;
            this.program.form1.SetJoystickTwist(hnd, (int)this.nudTwist.Value);
            this.program.form1.SetJoyOrientation(hnd, (int)this.nudOrientation.Value);
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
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
            this.nudTwist = new NumericUpDown();
            this.nudOrientation = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            string[] captions = { "Twist (Z axis / Z rotation):", "Orientation:" };
            for (int i = 0; i < captions.Length; i++)
                this.Controls.Add((Control)new Label { AutoSize = true, Location = new Point(12, 16 + 28 * i), Text = captions[i] });
            this.nudTwist.Location = new Point(160, 14);
            this.nudTwist.Maximum = 255;
            this.nudTwist.Name = "nudTwist";
            this.nudTwist.Size = new Size(70, 20);
            this.nudTwist.TabIndex = 0;
            this.nudOrientation.Location = new Point(160, 42);
            this.nudOrientation.Maximum = 255;
            this.nudOrientation.Name = "nudOrientation";
            this.nudOrientation.Size = new Size(70, 20);
            this.nudOrientation.TabIndex = 1;
            this.btnOK.Location = new Point(74, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(155, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(242, 111);
            this.Controls.Add((Control)this.nudTwist);
            this.Controls.Add((Control)this.nudOrientation);
            this.Controls.Add((Control)this.btnOK);
            this.Controls.Add((Control)this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = nameof(Form8);
            this.Text = "Joystick Settings";
            this.VisibleChanged += new EventHandler(this.Form8_VisibleChanged);
            this.ResumeLayout(false);
        }
    }
}
