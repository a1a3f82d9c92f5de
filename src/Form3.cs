/*
 * Picks which endpoint slot a unit should switch to, reporting back through form1.destinationep
 * and form1.hwepselected. A closed or cancelled box leaves destinationep at -1 and hwepselected
 * false. Exit KVM Mode is handed to form5's handler, so both boxes share one exit path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TellaNor
{
    /// <summary>
    /// Endpoint picker. Rows are the used endpoint slots in order, so the row index is the slot.
    /// Each showing clears program.form1.destinationep and hwepselected; only OK sets them.
    /// </summary>
    public class Form3 : Form
    {
        public Program program;
        private IContainer components;
        public ListBox listBox1;
        public Button btnOK;
        public Button btnCancel;
        public Button btnExitKVM;

        public Form3()
        {
            this.InitializeComponent();
        }

        private void Form3_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged also fires when Close hides the box; without this check, closing
            // would wipe out the values OK just stored.
            if (!this.Visible)
                return;
            this.program.form1.destinationep = -1;
            this.program.form1.hwepselected = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Form1 form1 = this.program.form1;
            // A row index equals the slot index; -1 with nothing selected short-circuits the test
            // below before the endpoints array is indexed.
            form1.destinationep = this.listBox1.SelectedIndex;
            // An endpoint without the PI Consumer interface cannot be talked to after the switch.
            form1.hwepselected = form1.destinationep != -1 && !form1.MyCoordsTable[form1.devtype].endpoints[form1.destinationep].consumer;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnExitKVM_Click(object sender, EventArgs e)
        {
            // form5's handler sets kvmexit and shows form7 modally, so this click waits until
            // form7 closes.
            this.program.form5.btnExitKVM_Click(sender, e);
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
            this.btnExitKVM = new Button();
            this.SuspendLayout();
            this.listBox1.HorizontalScrollbar = true;
            this.listBox1.Location = new Point(12, 12);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new Size(420, 160);
            this.listBox1.TabIndex = 0;
            this.listBox1.DoubleClick += new EventHandler(this.btnOK_Click);
            this.btnExitKVM.Location = new Point(12, 180);
            this.btnExitKVM.Name = "btnExitKVM";
            this.btnExitKVM.Size = new Size(100, 23);
            this.btnExitKVM.TabIndex = 3;
            this.btnExitKVM.Text = "Exit &KVM Mode";
            this.btnExitKVM.UseVisualStyleBackColor = true;
            this.btnExitKVM.Click += new EventHandler(this.btnExitKVM_Click);
            this.btnOK.Location = new Point(276, 180);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(357, 180);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(444, 215);
            this.Controls.Add((Control)this.listBox1);
            this.Controls.Add((Control)this.btnExitKVM);
            this.Controls.Add((Control)this.btnOK);
            this.Controls.Add((Control)this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = nameof(Form3);
            this.Text = "Change Endpoint";
            this.VisibleChanged += new EventHandler(this.Form3_VisibleChanged);
            this.ResumeLayout(false);
        }
    }
}
