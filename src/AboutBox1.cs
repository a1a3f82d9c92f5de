/*
 * Builds a fixed-size dialog with two labels and an OK button in code, then the constructor fills
 * the labels; the window title follows the product-name label, so both show the same name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TellaNor
{
    /// <summary>
    /// About box, a new instance per showing. The product name is the main window's title and the
    /// version is this assembly's.
    /// </summary>
    public class AboutBox1 : Form
    {
        private IContainer components;
        private Label labelProductName;
        private Label labelVersion;
        private Button okButton;

        public AboutBox1()
        {
            this.InitializeComponent();
            // Takes the first open Form1; with none open, the application's product name is used
            // instead.
            Form1 form1 = Application.OpenForms.OfType<Form1>().FirstOrDefault();
            this.labelProductName.Text = form1 != null ? form1.title : Application.ProductName;
            this.labelVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            this.Text = "About " + this.labelProductName.Text;
        }

        private void okButton_Click(object sender, EventArgs e)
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
        /// The OK button is both AcceptButton and CancelButton, so Enter and Esc also close the
        /// dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelProductName = new Label();
            this.labelVersion = new Label();
            this.okButton = new Button();
            this.SuspendLayout();
            this.labelProductName.Location = new Point(12, 15);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new Size(300, 17);
            this.labelProductName.TabIndex = 0;
            this.labelVersion.Location = new Point(12, 38);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new Size(300, 17);
            this.labelVersion.TabIndex = 1;
            this.okButton.Location = new Point(237, 66);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "&OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.okButton;
            this.ClientSize = new Size(324, 101);
            this.Controls.Add((Control)this.labelProductName);
            this.Controls.Add((Control)this.labelVersion);
            this.Controls.Add((Control)this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = nameof(AboutBox1);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About";
            this.ResumeLayout(false);
        }
    }
}
