/*
 * Edits three trackball values for the selected unit. Showing the box copies form1's resolution,
 * tbrotate and clicklockdelay into the controls; OK passes them to SetResolution, SetRotation and
 * SetClickLock, in that order, for form1.selecteddevice. Cancel closes without sending anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TellaNor
{
    /// <summary>
    /// Trackball settings. Each showing loads resolution, tbrotate and clicklockdelay as the last
    /// descriptor read left them; OK sends all three to the selected unit.
    /// </summary>
    public class Form6 : Form
    {
        public Program program;
        private IContainer components;
        public ComboBox cboResolution;
        public NumericUpDown nudRotation;
        public NumericUpDown nudClickLock;
        public Button btnOK;
        public Button btnCancel;

        public Form6()
        {
            this.InitializeComponent();
        }

        private void Form6_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
                return;
            // Resolution runs 1-4; 0 (a unit never set) leaves the box blank.
            this.cboResolution.SelectedIndex = this.program.form1.resolution - 1;
            // Setting NumericUpDown.Value outside its Minimum and Maximum throws
            // ArgumentOutOfRangeException, so tbrotate must be 0-255 and clicklockdelay 0-65535.
            this.nudRotation.Value = this.program.form1.tbrotate;
            this.nudClickLock.Value = this.program.form1.clicklockdelay;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            int hnd = this.program.form1.selecteddevice;
            // Row 0-3 becomes resolution 1-4; a box left blank (index -1) sends 0.
            this.program.form1.SetResolution(hnd, this.cboResolution.SelectedIndex + 1);
            this.program.form1.SetRotation(hnd, (int)this.nudRotation.Value);
            this.program.form1.SetClickLock(hnd, (int)this.nudClickLock.Value);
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

        /// <summary>
        /// Captions go at y = 17 + 28 * i, that is 17, 45 and 73, three pixels below the controls
        /// beside them at 14, 42 and 70.
        /// </summary>
        private void InitializeComponent()
        {
            this.cboResolution = new ComboBox();
            this.nudRotation = new NumericUpDown();
            this.nudClickLock = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            string[] captions = { "Resolution:", "Rotation:", "Click lock delay (ms):" };
            for (int i = 0; i < captions.Length; i++)
                this.Controls.Add((Control)new Label { AutoSize = true, Location = new Point(12, 17 + 28 * i), Text = captions[i] });
            this.cboResolution.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboResolution.Items.AddRange(new object[] { "1", "2", "3", "4" });
            this.cboResolution.Location = new Point(140, 14);
            this.cboResolution.Name = "cboResolution";
            this.cboResolution.Size = new Size(90, 21);
            this.cboResolution.TabIndex = 0;
            this.nudRotation.Location = new Point(140, 42);
            this.nudRotation.Maximum = 255;
            this.nudRotation.Name = "nudRotation";
            this.nudRotation.Size = new Size(90, 20);
            this.nudRotation.TabIndex = 1;
            this.nudClickLock.Increment = 100;
            this.nudClickLock.Location = new Point(140, 70);
            this.nudClickLock.Maximum = 65535;
            this.nudClickLock.Name = "nudClickLock";
            this.nudClickLock.Size = new Size(90, 20);
            this.nudClickLock.TabIndex = 2;
            this.btnOK.Location = new Point(74, 104);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(155, 104);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(242, 139);
            this.Controls.Add((Control)this.cboResolution);
            this.Controls.Add((Control)this.nudRotation);
            this.Controls.Add((Control)this.nudClickLock);
            this.Controls.Add((Control)this.btnOK);
            this.Controls.Add((Control)this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = nameof(Form6);
            this.Text = "Trackball Settings";
            this.VisibleChanged += new EventHandler(this.Form6_VisibleChanged);
            this.ResumeLayout(false);
        }
    }
}
