/*
 * Sets layout, text, visibility and event handlers for the menu items, the macro group box, and
 * its keystroke, mouse and game controller tabs.
 */
namespace TellaNor
   {
        using System;
        using System.Drawing;
        using System.Windows.Forms;
        using System.Media;
        using PIEHid32Net;
        using System.Collections.Generic;

    public partial class Form1 : System.Windows.Forms.Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Creates no controls itself, so every field it configures must already be instantiated
        /// before this method runs.
        /// </summary>
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.enterLargeKeycapSetupToolStripMenuItem.Click += new System.EventHandler(this.enterLargeKeycapSetupToolStripMenuItem_Click);
            // 
            // exitLargeKeycapSetupToolStripMenuItem
            // 
            this.exitLargeKeycapSetupToolStripMenuItem.Name = "exitLargeKeycapSetupToolStripMenuItem";
            this.exitLargeKeycapSetupToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.exitLargeKeycapSetupToolStripMenuItem.Text = "Exit Large Keycap Setup";
            this.exitLargeKeycapSetupToolStripMenuItem.Click += new System.EventHandler(this.exitLargeKeycapSetupToolStripMenuItem_Click);
            // 
            // MIDIInboundToolStripMenuItem
            // 
            this.MIDIInboundToolStripMenuItem.Name = "MIDIInboundToolStripMenuItem";
            this.MIDIInboundToolStripMenuItem.Size = new System.Drawing.Size(92, 20);
            this.MIDIInboundToolStripMenuItem.Text = "MIDI Inbound";
            this.MIDIInboundToolStripMenuItem.ToolTipText = "Midi";
            this.MIDIInboundToolStripMenuItem.Visible = false;
            this.MIDIInboundToolStripMenuItem.Click += new System.EventHandler(this.MIDIInboundToolStripMenuItem_Click);

            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem1,
            this.deviceSpecificHelpToolStripMenuItem,
            this.aToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            this.helpToolStripMenuItem.ToolTipText = "Help";
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            this.helpToolStripMenuItem1.Size = new System.Drawing.Size(208, 22);
            this.helpToolStripMenuItem1.Text = "Help";
            this.helpToolStripMenuItem1.Click += new System.EventHandler(this.helpToolStripMenuItem1_Click);
            // 
            // deviceSpecificHelpToolStripMenuItem
            // 
            this.deviceSpecificHelpToolStripMenuItem.Name = "deviceSpecificHelpToolStripMenuItem";
            this.deviceSpecificHelpToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.deviceSpecificHelpToolStripMenuItem.Text = "Device Specific Help";
            this.deviceSpecificHelpToolStripMenuItem.Visible = false;
            // 
            // aToolStripMenuItem
            // 
            this.aToolStripMenuItem.Name = "aToolStripMenuItem";
            this.aToolStripMenuItem.Size = new System.Drawing.Size(205, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.aboutToolStripMenuItem.Text = "About X-keys Basic Setup";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // CboDevices2
            // 
            this.CboDevices2.FormattingEnabled = true;
            this.CboDevices2.Location = new System.Drawing.Point(456, 60);
            this.CboDevices2.Name = "CboDevices2";
            this.CboDevices2.Size = new System.Drawing.Size(121, 21);
            this.CboDevices2.TabIndex = 413;
            this.CboDevices2.Visible = false;
            this.CboDevices2.SelectedIndexChanged += new System.EventHandler(this.CboDevices2_SelectedIndexChanged);
            // 
            // BtnClear1
            // 
            this.BtnClear1.Location = new System.Drawing.Point(492, 31);
            this.BtnClear1.Name = "BtnClear1";
            this.BtnClear1.Size = new System.Drawing.Size(46, 23);
            this.BtnClear1.TabIndex = 414;
            this.BtnClear1.Text = "Clear";
            this.BtnClear1.UseVisualStyleBackColor = true;
            this.BtnClear1.Visible = false;
            this.BtnClear1.Click += new System.EventHandler(this.BtnClear1_Click);
            // 
            // LblInstruction
            // 
            this.LblInstruction.AutoSize = true;
            this.LblInstruction.Location = new System.Drawing.Point(13, 55);
            this.LblInstruction.Name = "LblInstruction";
            this.LblInstruction.Size = new System.Drawing.Size(442, 13);
            this.LblInstruction.TabIndex = 415;
            this.LblInstruction.Text = "No device found. Offline programming only via opening of previously saved file or" +
    " sample file.";
            this.LblInstruction.Click += new System.EventHandler(this.LblInstruction_Click);

            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.BtnCancel);
            this.groupBox1.Controls.Add(this.BtnOK);
            this.groupBox1.Controls.Add(this.tabControl1);
            this.groupBox1.Enabled = false;
            this.groupBox1.Location = new System.Drawing.Point(486, 76);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(498, 497);
            this.groupBox1.TabIndex = 416;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Macro - Select a button to program";
            // 
            // BtnCancel
            // 
            this.BtnCancel.Location = new System.Drawing.Point(221, 466);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(75, 23);
            this.BtnCancel.TabIndex = 3;
            this.BtnCancel.TabStop = false;
            this.BtnCancel.Text = "Cancel";
            this.BtnCancel.UseVisualStyleBackColor = true;
            this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // BtnOK
            // 
            this.BtnOK.Location = new System.Drawing.Point(136, 466);
            this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new System.Drawing.Size(75, 23);
            this.BtnOK.TabIndex = 2;
            this.BtnOK.TabStop = false;
            this.BtnOK.Text = "OK";
            this.BtnOK.UseVisualStyleBackColor = true;
            this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabKeys);
            this.tabControl1.Controls.Add(this.tabMouse);
            this.tabControl1.Controls.Add(this.tabJoy);
            this.tabControl1.Controls.Add(this.tabMedia);
            this.tabControl1.Controls.Add(this.tabLayer);
            this.tabControl1.Controls.Add(this.tabBacklights);
            this.tabControl1.Controls.Add(this.tabRS232);
            this.tabControl1.Controls.Add(this.tabAltCodes);
            this.tabControl1.Controls.Add(this.tabGPIO);
            this.tabControl1.Controls.Add(this.tabLCD);
            this.tabControl1.Controls.Add(this.tabMIDI);
            this.tabControl1.Controls.Add(this.tabRS232b);
            this.tabControl1.Location = new System.Drawing.Point(6, 19);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(420, 441);
            this.tabControl1.TabIndex = 1;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            this.tabControl1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tabControl1_KeyPress);
            // 
            // tabKeys
            // 
            this.tabKeys.Controls.Add(this.chkTimeDelay);
            this.tabKeys.Controls.Add(this.richTextBox2);
            this.tabKeys.Controls.Add(this.LblPreview);
            this.tabKeys.Controls.Add(this.BtnDelete);
            this.tabKeys.Controls.Add(this.panel1);
            this.tabKeys.Controls.Add(this.label16);
            this.tabKeys.Controls.Add(this.BtnClear);
            this.tabKeys.Controls.Add(this.listBox3);
            this.tabKeys.Controls.Add(this.ChkSeparation);
            this.tabKeys.Controls.Add(this.BtnStart);
            this.tabKeys.Controls.Add(this.listBox2);
            this.tabKeys.Controls.Add(this.ChkRecord);
            this.tabKeys.Controls.Add(this.BtnTimeDelay);
            this.tabKeys.Controls.Add(this.numUpDn);
            this.tabKeys.Controls.Add(this.Lblmsec);
            this.tabKeys.Controls.Add(this.ChkRepeat);
            this.tabKeys.Controls.Add(this.label3);
            this.tabKeys.Controls.Add(this.RdPress);
            this.tabKeys.Controls.Add(this.RdRelease);
            this.tabKeys.Controls.Add(this.richTextBox1);
            this.tabKeys.Controls.Add(this.LblAdvanced);
            this.tabKeys.Location = new System.Drawing.Point(4, 22);
            this.tabKeys.Name = "tabKeys";
            this.tabKeys.Padding = new System.Windows.Forms.Padding(3);
            this.tabKeys.Size = new System.Drawing.Size(412, 415);
            this.tabKeys.TabIndex = 0;
            this.tabKeys.Text = "Keystrokes";
            this.tabKeys.UseVisualStyleBackColor = true;
            this.tabKeys.Resize += new System.EventHandler(this.tabKeys_Resize);
            // 
            // chkTimeDelay
            // 
            this.chkTimeDelay.AutoSize = true;
            this.chkTimeDelay.Location = new System.Drawing.Point(156, 104);
            this.chkTimeDelay.Name = "chkTimeDelay";
            this.chkTimeDelay.Size = new System.Drawing.Size(94, 17);
            this.chkTimeDelay.TabIndex = 402;
            this.chkTimeDelay.Text = "Record delays";
            this.toolTip1.SetToolTip(this.chkTimeDelay, "Check to record time delays between incoming keystrokes");
            this.chkTimeDelay.UseVisualStyleBackColor = true;
            // 
            // richTextBox2
            // 
            this.richTextBox2.Location = new System.Drawing.Point(159, 226);
            this.richTextBox2.Name = "richTextBox2";
            this.richTextBox2.ReadOnly = true;
            this.richTextBox2.Size = new System.Drawing.Size(192, 144);
            this.richTextBox2.TabIndex = 401;
            this.richTextBox2.TabStop = false;
            this.richTextBox2.Text = "";
            // 
            // LblPreview
            // 
            this.LblPreview.AutoSize = true;
            this.LblPreview.Location = new System.Drawing.Point(158, 205);
            this.LblPreview.Name = "LblPreview";
            this.LblPreview.Size = new System.Drawing.Size(48, 13);
            this.LblPreview.TabIndex = 400;
            this.LblPreview.Text = "Preview:";
            // 
            // BtnDelete
            // 
            this.BtnDelete.Image = ((System.Drawing.Image)(resources.GetObject("BtnDelete.Image")));
            this.BtnDelete.Location = new System.Drawing.Point(153, 156);
            this.BtnDelete.Name = "BtnDelete";
            this.BtnDelete.Size = new System.Drawing.Size(27, 27);
            this.BtnDelete.TabIndex = 374;
            this.BtnDelete.TabStop = false;
            this.BtnDelete.Tag = "";
            this.toolTip1.SetToolTip(this.BtnDelete, "Delete selected line");
            this.BtnDelete.UseVisualStyleBackColor = true;
            this.BtnDelete.Click += new System.EventHandler(this.BtnDelete_Click);
            this.BtnDelete.MouseMove += new System.Windows.Forms.MouseEventHandler(this.BtnDelete_MouseMove);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.RbSimple);
            this.panel1.Controls.Add(this.RbAdvanced);
            this.panel1.Location = new System.Drawing.Point(170, 382);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(171, 25);
            this.panel1.TabIndex = 397;
            this.panel1.Visible = false;
            // 
            // RbSimple
            // 
            this.RbSimple.AutoSize = true;
            this.RbSimple.Location = new System.Drawing.Point(90, 5);
            this.RbSimple.Name = "RbSimple";
            this.RbSimple.Size = new System.Drawing.Size(70, 17);
            this.RbSimple.TabIndex = 395;
            this.RbSimple.TabStop = true;
            this.RbSimple.Text = "Text Only";
            this.RbSimple.UseVisualStyleBackColor = true;
            this.RbSimple.CheckedChanged += new System.EventHandler(this.RbAdvanced_CheckedChanged);
            // 
            // RbAdvanced
            // 
            this.RbAdvanced.AutoSize = true;
            this.RbAdvanced.Checked = true;
            this.RbAdvanced.Location = new System.Drawing.Point(3, 5);
            this.RbAdvanced.Name = "RbAdvanced";
            this.RbAdvanced.Size = new System.Drawing.Size(77, 17);
            this.RbAdvanced.TabIndex = 396;
            this.RbAdvanced.TabStop = true;
            this.RbAdvanced.Text = "Keystrokes";
            this.RbAdvanced.UseVisualStyleBackColor = true;
            this.RbAdvanced.CheckedChanged += new System.EventHandler(this.RbAdvanced_CheckedChanged);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label16.Location = new System.Drawing.Point(293, 1);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(119, 12);
            this.label16.TabIndex = 392;
            this.label16.Text = "Requires keyboard endpoint";
            // 
            // BtnClear
            // 
            this.BtnClear.Location = new System.Drawing.Point(10, 384);
            this.BtnClear.Name = "BtnClear";
            this.BtnClear.Size = new System.Drawing.Size(99, 23);
            this.BtnClear.TabIndex = 389;
            this.BtnClear.TabStop = false;
            this.BtnClear.Tag = "";
            this.BtnClear.Text = "Clear Macro";
            this.BtnClear.UseVisualStyleBackColor = true;
            this.BtnClear.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // listBox3
            // 
            this.listBox3.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listBox3.FormattingEnabled = true;
            this.listBox3.ItemHeight = 14;
            this.listBox3.Location = new System.Drawing.Point(9, 226);
            this.listBox3.Name = "listBox3";
            this.listBox3.Size = new System.Drawing.Size(130, 144);
            this.listBox3.TabIndex = 385;
            this.listBox3.TabStop = false;
            this.listBox3.SelectedIndexChanged += new System.EventHandler(this.listBox3_SelectedIndexChanged);
            // 
            // ChkSeparation
            // 
            this.ChkSeparation.AutoSize = true;
            this.ChkSeparation.Checked = true;
            this.ChkSeparation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkSeparation.Location = new System.Drawing.Point(156, 87);
            this.ChkSeparation.Name = "ChkSeparation";
            this.ChkSeparation.Size = new System.Drawing.Size(231, 17);
            this.ChkSeparation.TabIndex = 384;
            this.ChkSeparation.TabStop = false;
            this.ChkSeparation.Text = "Automatic separation of down and upstroke";
            this.toolTip1.SetToolTip(this.ChkSeparation, "Check to separate make and break of keystroke, like a standard keyboard");
            this.ChkSeparation.UseVisualStyleBackColor = true;
            this.ChkSeparation.CheckedChanged += new System.EventHandler(this.ChkSeparation_CheckedChanged);
            // 
            // BtnStart
            // 
            this.BtnStart.Location = new System.Drawing.Point(153, 39);
            this.BtnStart.Name = "BtnStart";
            this.BtnStart.Size = new System.Drawing.Size(99, 23);
            this.BtnStart.TabIndex = 382;
            this.BtnStart.TabStop = false;
            this.BtnStart.Tag = "";
            this.BtnStart.Text = "Start Recording";
            this.toolTip1.SetToolTip(this.BtnStart, "Start or stop recording keystrokes");
            this.BtnStart.UseVisualStyleBackColor = true;
            this.BtnStart.Click += new System.EventHandler(this.BtnStart_Click);
            // 
            // listBox2
            // 
            this.listBox2.AllowDrop = true;
            this.listBox2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listBox2.FormattingEnabled = true;
            this.listBox2.ItemHeight = 14;
            this.listBox2.Location = new System.Drawing.Point(9, 39);
            this.listBox2.Name = "listBox2";
            this.listBox2.Size = new System.Drawing.Size(130, 144);
            this.listBox2.TabIndex = 381;
            this.listBox2.TabStop = false;
            this.listBox2.SelectedIndexChanged += new System.EventHandler(this.listBox2_SelectedIndexChanged);
            this.listBox2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBox2_MouseDown);
            // 
            // ChkRecord
            // 
            this.ChkRecord.AutoSize = true;
            this.ChkRecord.Location = new System.Drawing.Point(260, 387);
            this.ChkRecord.Margin = new System.Windows.Forms.Padding(2);
            this.ChkRecord.Name = "ChkRecord";
            this.ChkRecord.Size = new System.Drawing.Size(122, 17);
            this.ChkRecord.TabIndex = 380;
            this.ChkRecord.TabStop = false;
            this.ChkRecord.Tag = "7";
            this.ChkRecord.Text = "Record Time Delays";
            this.ChkRecord.UseVisualStyleBackColor = true;
            this.ChkRecord.Visible = false;
            // 
            // BtnTimeDelay
            // 
            this.BtnTimeDelay.Image = ((System.Drawing.Image)(resources.GetObject("BtnTimeDelay.Image")));
            this.BtnTimeDelay.Location = new System.Drawing.Point(153, 124);
            this.BtnTimeDelay.Name = "BtnTimeDelay";
            this.BtnTimeDelay.Size = new System.Drawing.Size(27, 27);
            this.BtnTimeDelay.TabIndex = 378;
            this.BtnTimeDelay.TabStop = false;
            this.BtnTimeDelay.Tag = "";
            this.toolTip1.SetToolTip(this.BtnTimeDelay, "Insert time delay above selected line");
            this.BtnTimeDelay.UseVisualStyleBackColor = true;
            this.BtnTimeDelay.Click += new System.EventHandler(this.BtnTimeDelay_Click);
            this.BtnTimeDelay.MouseMove += new System.Windows.Forms.MouseEventHandler(this.BtnTimeDelay_MouseMove);
            // 
            // numUpDn
            // 
            this.numUpDn.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numUpDn.Location = new System.Drawing.Point(181, 130);
            this.numUpDn.Maximum = new decimal(new int[] {
            2550,
            0,
            0,
            0});
            this.numUpDn.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numUpDn.Name = "numUpDn";
            this.numUpDn.Size = new System.Drawing.Size(48, 20);
            this.numUpDn.TabIndex = 377;
            this.numUpDn.TabStop = false;
            this.numUpDn.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numUpDn.ValueChanged += new System.EventHandler(this.numUpDn_ValueChanged);
            this.numUpDn.Enter += new System.EventHandler(this.numUpDn_Enter);
            this.numUpDn.Leave += new System.EventHandler(this.numUpDn_Leave);
            // 
            // Lblmsec
            // 
            this.Lblmsec.AutoSize = true;
            this.Lblmsec.Location = new System.Drawing.Point(227, 133);
            this.Lblmsec.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.Lblmsec.Name = "Lblmsec";
            this.Lblmsec.Size = new System.Drawing.Size(66, 13);
            this.Lblmsec.TabIndex = 379;
            this.Lblmsec.Text = "delay (msec)";
            // 
            // ChkRepeat
            // 
            this.ChkRepeat.AutoSize = true;
            this.ChkRepeat.Location = new System.Drawing.Point(156, 70);
            this.ChkRepeat.Margin = new System.Windows.Forms.Padding(2);
            this.ChkRepeat.Name = "ChkRepeat";
            this.ChkRepeat.Size = new System.Drawing.Size(95, 17);
            this.ChkRepeat.TabIndex = 376;
            this.ChkRepeat.TabStop = false;
            this.ChkRepeat.Tag = "7";
            this.ChkRepeat.Text = "Repeating key";
            this.toolTip1.SetToolTip(this.ChkRepeat, "Check to make macro repeat if button held down");
            this.ChkRepeat.UseVisualStyleBackColor = true;
            this.ChkRepeat.CheckedChanged += new System.EventHandler(this.ChkRepeat_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(185, 163);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 13);
            this.label3.TabIndex = 375;
            this.label3.Text = "Delete line";
            // 
            // RdPress
            // 
            this.RdPress.AutoSize = true;
            this.RdPress.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.RdPress.Location = new System.Drawing.Point(4, 18);
            this.RdPress.Name = "RdPress";
            this.RdPress.Size = new System.Drawing.Size(120, 17);
            this.RdPress.TabIndex = 134;
            this.RdPress.Text = "X-keys Button Press";
            this.toolTip1.SetToolTip(this.RdPress, "If automatic separation is unchecked, select this to record keystrokes on the press of the button");
            this.RdPress.UseVisualStyleBackColor = true;
            // 
            // RdRelease
            // 
            this.RdRelease.AutoSize = true;
            this.RdRelease.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.RdRelease.Location = new System.Drawing.Point(4, 205);
            this.RdRelease.Name = "RdRelease";
            this.RdRelease.Size = new System.Drawing.Size(133, 17);
            this.RdRelease.TabIndex = 135;
            this.RdRelease.Text = "X-keys Button Release";
            this.toolTip1.SetToolTip(this.RdRelease, "If automatic separation is unchecked, select this to record keystrokes on the rel" +
        "ease of the button");
            this.RdRelease.UseVisualStyleBackColor = true;
            // 
            // richTextBox1
            // 
            this.richTextBox1.AcceptsTab = true;
            this.richTextBox1.Location = new System.Drawing.Point(8, 233);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(343, 96);
            this.richTextBox1.TabIndex = 389;
            this.richTextBox1.Text = "";
            this.richTextBox1.Visible = false;
            // 
            // LblAdvanced
            // 
            this.LblAdvanced.Location = new System.Drawing.Point(7, 298);
            this.LblAdvanced.Name = "LblAdvanced";
            this.LblAdvanced.Size = new System.Drawing.Size(330, 31);
            this.LblAdvanced.TabIndex = 395;
            this.LblAdvanced.Text = "Macro contains non-visible characters, switch to Advanced Entry to view complete " +
    "macro.";
            this.LblAdvanced.Visible = false;
            // 
            // tabMouse
            // 
            this.tabMouse.Controls.Add(this.BtnClearMouse);
            this.tabMouse.Controls.Add(this.label19);
            this.tabMouse.Controls.Add(this.ChkRepeatMouse);
            this.tabMouse.Controls.Add(this.groupBox3);
            this.tabMouse.Controls.Add(this.groupBox5);
            this.tabMouse.Location = new System.Drawing.Point(4, 22);
            this.tabMouse.Name = "tabMouse";
            this.tabMouse.Padding = new System.Windows.Forms.Padding(3);
            this.tabMouse.Size = new System.Drawing.Size(412, 415);
            this.tabMouse.TabIndex = 1;
            this.tabMouse.Text = "Mouse";
            this.tabMouse.UseVisualStyleBackColor = true;
            this.tabMouse.Resize += new System.EventHandler(this.tabMouse_Resize);
            // 
            // BtnClearMouse
            // 
            this.BtnClearMouse.Location = new System.Drawing.Point(10, 384);
            this.BtnClearMouse.Name = "BtnClearMouse";
            this.BtnClearMouse.Size = new System.Drawing.Size(99, 23);
            this.BtnClearMouse.TabIndex = 397;
            this.BtnClearMouse.Tag = "";
            this.BtnClearMouse.Text = "Clear Macro";
            this.BtnClearMouse.UseVisualStyleBackColor = true;
            this.BtnClearMouse.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label19.Location = new System.Drawing.Point(303, 1);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(109, 12);
            this.label19.TabIndex = 393;
            this.label19.Text = "Requires mouse endpoint";
            // 
            // ChkRepeatMouse
            // 
            this.ChkRepeatMouse.AutoSize = true;
            this.ChkRepeatMouse.Location = new System.Drawing.Point(15, 357);
            this.ChkRepeatMouse.Name = "ChkRepeatMouse";
            this.ChkRepeatMouse.Size = new System.Drawing.Size(293, 17);
            this.ChkRepeatMouse.TabIndex = 44;
            this.ChkRepeatMouse.Text = "Repeat Key-check if continuous mouse motion is desired";
            this.ChkRepeatMouse.UseVisualStyleBackColor = true;
            this.ChkRepeatMouse.CheckedChanged += new System.EventHandler(this.ChkRepeatMouse_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lblAbsY);
            this.groupBox3.Controls.Add(this.lblAbsX);
            this.groupBox3.Controls.Add(this.txtAbsY);
            this.groupBox3.Controls.Add(this.txtAbsX);
            this.groupBox3.Controls.Add(this.ChkAbsoluteMouse);
            this.groupBox3.Controls.Add(this.TxtMouseScrollDown);
            this.groupBox3.Controls.Add(this.ChkMouseVDown);
            this.groupBox3.Controls.Add(this.TxtMouseScrollUp);
            this.groupBox3.Controls.Add(this.ChkMouseVUp);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.TxtMouseDown);
            this.groupBox3.Controls.Add(this.TxtMouseUp);
            this.groupBox3.Controls.Add(this.TxtMouseRight);
            this.groupBox3.Controls.Add(this.TxtMouseLeft);
            this.groupBox3.Controls.Add(this.ChkMouseMotionDown);
            this.groupBox3.Controls.Add(this.ChkMouseMotionUp);
            this.groupBox3.Controls.Add(this.ChkMouseMotionRight);
            this.groupBox3.Controls.Add(this.ChkMouseMotionLeft);
            this.groupBox3.Location = new System.Drawing.Point(9, 174);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox3.Size = new System.Drawing.Size(340, 178);
            this.groupBox3.TabIndex = 43;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Mouse Motion and Scrolls";
            // 
            // lblAbsY
            // 
            this.lblAbsY.AutoSize = true;
            this.lblAbsY.Location = new System.Drawing.Point(276, 63);
            this.lblAbsY.Name = "lblAbsY";
            this.lblAbsY.Size = new System.Drawing.Size(17, 13);
            this.lblAbsY.TabIndex = 57;
            this.lblAbsY.Text = "Y:";
            this.lblAbsY.Visible = false;
            // 
            // lblAbsX
            // 
            this.lblAbsX.AutoSize = true;
            this.lblAbsX.Location = new System.Drawing.Point(210, 63);
            this.lblAbsX.Name = "lblAbsX";
            this.lblAbsX.Size = new System.Drawing.Size(17, 13);
            this.lblAbsX.TabIndex = 56;
            this.lblAbsX.Text = "X:";
            this.lblAbsX.Visible = false;
            // 
            // txtAbsY
            // 
            this.txtAbsY.Location = new System.Drawing.Point(293, 60);
            this.txtAbsY.Margin = new System.Windows.Forms.Padding(2);
            this.txtAbsY.Name = "txtAbsY";
            this.txtAbsY.Size = new System.Drawing.Size(44, 20);
            this.txtAbsY.TabIndex = 55;
            this.txtAbsY.Tag = "6";
            this.txtAbsY.Text = "25";
            this.txtAbsY.Visible = false;
            this.txtAbsY.TextChanged += new System.EventHandler(this.txtAbsY_TextChanged);
            // 
            // txtAbsX
            // 
            this.txtAbsX.Location = new System.Drawing.Point(227, 60);
            this.txtAbsX.Margin = new System.Windows.Forms.Padding(2);
            this.txtAbsX.Name = "txtAbsX";
            this.txtAbsX.Size = new System.Drawing.Size(44, 20);
            this.txtAbsX.TabIndex = 54;
            this.txtAbsX.Tag = "6";
            this.txtAbsX.Text = "25";
            this.txtAbsX.Visible = false;
            this.txtAbsX.TextChanged += new System.EventHandler(this.txtAbsX_TextChanged);
            // 
            // ChkAbsoluteMouse
            // 
            this.ChkAbsoluteMouse.AutoSize = true;
            this.ChkAbsoluteMouse.Location = new System.Drawing.Point(210, 39);
            this.ChkAbsoluteMouse.Margin = new System.Windows.Forms.Padding(2);
            this.ChkAbsoluteMouse.Name = "ChkAbsoluteMouse";
            this.ChkAbsoluteMouse.Size = new System.Drawing.Size(102, 17);
            this.ChkAbsoluteMouse.TabIndex = 53;
            this.ChkAbsoluteMouse.Tag = "12";
            this.ChkAbsoluteMouse.Text = "Absolute Mouse";
            this.ChkAbsoluteMouse.UseVisualStyleBackColor = true;
            this.ChkAbsoluteMouse.Visible = false;
            this.ChkAbsoluteMouse.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // TxtMouseScrollDown
            // 
            this.TxtMouseScrollDown.Location = new System.Drawing.Point(141, 151);
            this.TxtMouseScrollDown.Margin = new System.Windows.Forms.Padding(2);
            this.TxtMouseScrollDown.Name = "TxtMouseScrollDown";
            this.TxtMouseScrollDown.Size = new System.Drawing.Size(44, 20);
            this.TxtMouseScrollDown.TabIndex = 52;
            this.TxtMouseScrollDown.Tag = "11";
            this.TxtMouseScrollDown.Text = "10";
            this.TxtMouseScrollDown.TextChanged += new System.EventHandler(this.TxtMouseScrollDown_TextChanged);
            // 
            // ChkMouseVDown
            // 
            this.ChkMouseVDown.AutoSize = true;
            this.ChkMouseVDown.Location = new System.Drawing.Point(6, 153);
            this.ChkMouseVDown.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseVDown.Name = "ChkMouseVDown";
            this.ChkMouseVDown.Size = new System.Drawing.Size(121, 17);
            this.ChkMouseVDown.TabIndex = 51;
            this.ChkMouseVDown.Tag = "11";
            this.ChkMouseVDown.Text = "Scroll Vertical Down";
            this.ChkMouseVDown.UseVisualStyleBackColor = true;
            this.ChkMouseVDown.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // TxtMouseScrollUp
            // 
            this.TxtMouseScrollUp.Location = new System.Drawing.Point(141, 128);
            this.TxtMouseScrollUp.Margin = new System.Windows.Forms.Padding(2);
            this.TxtMouseScrollUp.Name = "TxtMouseScrollUp";
            this.TxtMouseScrollUp.Size = new System.Drawing.Size(44, 20);
            this.TxtMouseScrollUp.TabIndex = 50;
            this.TxtMouseScrollUp.Tag = "10";
            this.TxtMouseScrollUp.Text = "10";
            this.TxtMouseScrollUp.TextChanged += new System.EventHandler(this.TxtMouseScrollUp_TextChanged);
            // 
            // ChkMouseVUp
            // 
            this.ChkMouseVUp.AutoSize = true;
            this.ChkMouseVUp.Location = new System.Drawing.Point(6, 130);
            this.ChkMouseVUp.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseVUp.Name = "ChkMouseVUp";
            this.ChkMouseVUp.Size = new System.Drawing.Size(107, 17);
            this.ChkMouseVUp.TabIndex = 49;
            this.ChkMouseVUp.Tag = "10";
            this.ChkMouseVUp.Text = "Scroll Vertical Up";
            this.ChkMouseVUp.UseVisualStyleBackColor = true;
            this.ChkMouseVUp.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(111, 22);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 13);
            this.label1.TabIndex = 44;
            this.label1.Text = "Increment (1 to 127)";
            // 
            // TxtMouseDown
            // 
            this.TxtMouseDown.Location = new System.Drawing.Point(141, 105);
            this.TxtMouseDown.Margin = new System.Windows.Forms.Padding(2);
            this.TxtMouseDown.Name = "TxtMouseDown";
            this.TxtMouseDown.Size = new System.Drawing.Size(44, 20);
            this.TxtMouseDown.TabIndex = 43;
            this.TxtMouseDown.Tag = "9";
            this.TxtMouseDown.Text = "25";
            this.TxtMouseDown.TextChanged += new System.EventHandler(this.TxtMouseDown_TextChanged);
            // 
            // TxtMouseUp
            // 
            this.TxtMouseUp.Location = new System.Drawing.Point(141, 82);
            this.TxtMouseUp.Margin = new System.Windows.Forms.Padding(2);
            this.TxtMouseUp.Name = "TxtMouseUp";
            this.TxtMouseUp.Size = new System.Drawing.Size(44, 20);
            this.TxtMouseUp.TabIndex = 42;
            this.TxtMouseUp.Tag = "8";
            this.TxtMouseUp.Text = "25";
            this.TxtMouseUp.TextChanged += new System.EventHandler(this.TxtMouseUp_TextChanged);
            // 
            // TxtMouseRight
            // 
            this.TxtMouseRight.Location = new System.Drawing.Point(141, 60);
            this.TxtMouseRight.Margin = new System.Windows.Forms.Padding(2);
            this.TxtMouseRight.Name = "TxtMouseRight";
            this.TxtMouseRight.Size = new System.Drawing.Size(44, 20);
            this.TxtMouseRight.TabIndex = 41;
            this.TxtMouseRight.Tag = "7";
            this.TxtMouseRight.Text = "25";
            this.TxtMouseRight.TextChanged += new System.EventHandler(this.TxtMouseRight_TextChanged);
            // 
            // TxtMouseLeft
            // 
            this.TxtMouseLeft.Location = new System.Drawing.Point(141, 37);
            this.TxtMouseLeft.Margin = new System.Windows.Forms.Padding(2);
            this.TxtMouseLeft.Name = "TxtMouseLeft";
            this.TxtMouseLeft.Size = new System.Drawing.Size(44, 20);
            this.TxtMouseLeft.TabIndex = 40;
            this.TxtMouseLeft.Tag = "6";
            this.TxtMouseLeft.Text = "25";
            this.TxtMouseLeft.TextChanged += new System.EventHandler(this.TxtMouseLeft_TextChanged);
            // 
            // ChkMouseMotionDown
            // 
            this.ChkMouseMotionDown.AutoSize = true;
            this.ChkMouseMotionDown.Location = new System.Drawing.Point(6, 107);
            this.ChkMouseMotionDown.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseMotionDown.Name = "ChkMouseMotionDown";
            this.ChkMouseMotionDown.Size = new System.Drawing.Size(124, 17);
            this.ChkMouseMotionDown.TabIndex = 39;
            this.ChkMouseMotionDown.Tag = "9";
            this.ChkMouseMotionDown.Text = "Mouse Motion Down";
            this.ChkMouseMotionDown.UseVisualStyleBackColor = true;
            this.ChkMouseMotionDown.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // ChkMouseMotionUp
            // 
            this.ChkMouseMotionUp.AutoSize = true;
            this.ChkMouseMotionUp.Location = new System.Drawing.Point(6, 84);
            this.ChkMouseMotionUp.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseMotionUp.Name = "ChkMouseMotionUp";
            this.ChkMouseMotionUp.Size = new System.Drawing.Size(110, 17);
            this.ChkMouseMotionUp.TabIndex = 38;
            this.ChkMouseMotionUp.Tag = "8";
            this.ChkMouseMotionUp.Text = "Mouse Motion Up";
            this.ChkMouseMotionUp.UseVisualStyleBackColor = true;
            this.ChkMouseMotionUp.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // ChkMouseMotionRight
            // 
            this.ChkMouseMotionRight.AutoSize = true;
            this.ChkMouseMotionRight.Location = new System.Drawing.Point(6, 62);
            this.ChkMouseMotionRight.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseMotionRight.Name = "ChkMouseMotionRight";
            this.ChkMouseMotionRight.Size = new System.Drawing.Size(121, 17);
            this.ChkMouseMotionRight.TabIndex = 37;
            this.ChkMouseMotionRight.Tag = "7";
            this.ChkMouseMotionRight.Text = "Mouse Motion Right";
            this.ChkMouseMotionRight.UseVisualStyleBackColor = true;
            this.ChkMouseMotionRight.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // ChkMouseMotionLeft
            // 
            this.ChkMouseMotionLeft.AutoSize = true;
            this.ChkMouseMotionLeft.Location = new System.Drawing.Point(6, 39);
            this.ChkMouseMotionLeft.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseMotionLeft.Name = "ChkMouseMotionLeft";
            this.ChkMouseMotionLeft.Size = new System.Drawing.Size(114, 17);
            this.ChkMouseMotionLeft.TabIndex = 36;
            this.ChkMouseMotionLeft.Tag = "6";
            this.ChkMouseMotionLeft.Text = "Mouse Motion Left";
            this.ChkMouseMotionLeft.UseVisualStyleBackColor = true;
            this.ChkMouseMotionLeft.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.btnTrackballSettings);
            this.groupBox5.Controls.Add(this.ChkMouseClickLock);
            this.groupBox5.Controls.Add(this.label18);
            this.groupBox5.Controls.Add(this.ChkModWin);
            this.groupBox5.Controls.Add(this.ChkModAlt);
            this.groupBox5.Controls.Add(this.ChkModCtrl);
            this.groupBox5.Controls.Add(this.ChkModShift);
            this.groupBox5.Controls.Add(this.ChkMouseDouble);
            this.groupBox5.Controls.Add(this.ChkMouseX2);
            this.groupBox5.Controls.Add(this.ChkMouseX1);
            this.groupBox5.Controls.Add(this.ChkMouseButtonRight);
            this.groupBox5.Controls.Add(this.ChkMouseButtonMiddle);
            this.groupBox5.Controls.Add(this.ChkMouseButtonLeft);
            this.groupBox5.Location = new System.Drawing.Point(9, 15);
            this.groupBox5.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox5.Size = new System.Drawing.Size(340, 155);
            this.groupBox5.TabIndex = 42;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Mouse Clicks";
            // 
            // btnTrackballSettings
            // 
            this.btnTrackballSettings.Location = new System.Drawing.Point(202, 127);
            this.btnTrackballSettings.Name = "btnTrackballSettings";
            this.btnTrackballSettings.Size = new System.Drawing.Size(130, 23);
            this.btnTrackballSettings.TabIndex = 47;
            this.btnTrackballSettings.Text = "Trackball Settings";
            this.btnTrackballSettings.UseVisualStyleBackColor = true;
            this.btnTrackballSettings.Visible = false;
            this.btnTrackballSettings.Click += new System.EventHandler(this.btnTrackballSettings_Click);
            // 
            // ChkMouseClickLock
            // 
            this.ChkMouseClickLock.AutoSize = true;
            this.ChkMouseClickLock.Location = new System.Drawing.Point(78, 88);
            this.ChkMouseClickLock.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseClickLock.Name = "ChkMouseClickLock";
            this.ChkMouseClickLock.Size = new System.Drawing.Size(174, 17);
            this.ChkMouseClickLock.TabIndex = 46;
            this.ChkMouseClickLock.Tag = "17";
            this.ChkMouseClickLock.Text = "Mouse Button Left w ClickLock";
            this.ChkMouseClickLock.UseVisualStyleBackColor = true;
            this.ChkMouseClickLock.Visible = false;
            this.ChkMouseClickLock.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(174, 20);
            this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(90, 13);
            this.label18.TabIndex = 45;
            this.label18.Text = "Include Modifiers:";
            // 
            // ChkModWin
            // 
            this.ChkModWin.AutoSize = true;
            this.ChkModWin.Location = new System.Drawing.Point(269, 88);
            this.ChkModWin.Name = "ChkModWin";
            this.ChkModWin.Size = new System.Drawing.Size(45, 17);
            this.ChkModWin.TabIndex = 34;
            this.ChkModWin.Text = "Win";
            this.ChkModWin.UseVisualStyleBackColor = true;
            this.ChkModWin.CheckedChanged += new System.EventHandler(this.ChkModShift_CheckedChanged);
            // 
            // ChkModAlt
            // 
            this.ChkModAlt.AutoSize = true;
            this.ChkModAlt.Location = new System.Drawing.Point(269, 66);
            this.ChkModAlt.Name = "ChkModAlt";
            this.ChkModAlt.Size = new System.Drawing.Size(38, 17);
            this.ChkModAlt.TabIndex = 33;
            this.ChkModAlt.Text = "Alt";
            this.ChkModAlt.UseVisualStyleBackColor = true;
            this.ChkModAlt.CheckedChanged += new System.EventHandler(this.ChkModShift_CheckedChanged);
            // 
            // ChkModCtrl
            // 
            this.ChkModCtrl.AutoSize = true;
            this.ChkModCtrl.Location = new System.Drawing.Point(269, 42);
            this.ChkModCtrl.Name = "ChkModCtrl";
            this.ChkModCtrl.Size = new System.Drawing.Size(41, 17);
            this.ChkModCtrl.TabIndex = 32;
            this.ChkModCtrl.Text = "Ctrl";
            this.ChkModCtrl.UseVisualStyleBackColor = true;
            this.ChkModCtrl.CheckedChanged += new System.EventHandler(this.ChkModShift_CheckedChanged);
            // 
            // ChkModShift
            // 
            this.ChkModShift.AutoSize = true;
            this.ChkModShift.Location = new System.Drawing.Point(269, 19);
            this.ChkModShift.Name = "ChkModShift";
            this.ChkModShift.Size = new System.Drawing.Size(47, 17);
            this.ChkModShift.TabIndex = 31;
            this.ChkModShift.Text = "Shift";
            this.ChkModShift.UseVisualStyleBackColor = true;
            this.ChkModShift.CheckedChanged += new System.EventHandler(this.ChkModShift_CheckedChanged);
            // 
            // ChkMouseDouble
            // 
            this.ChkMouseDouble.AutoSize = true;
            this.ChkMouseDouble.Location = new System.Drawing.Point(6, 134);
            this.ChkMouseDouble.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseDouble.Name = "ChkMouseDouble";
            this.ChkMouseDouble.Size = new System.Drawing.Size(86, 17);
            this.ChkMouseDouble.TabIndex = 30;
            this.ChkMouseDouble.Tag = "5";
            this.ChkMouseDouble.Text = "Double Click";
            this.ChkMouseDouble.UseVisualStyleBackColor = true;
            this.ChkMouseDouble.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // ChkMouseX2
            // 
            this.ChkMouseX2.AutoSize = true;
            this.ChkMouseX2.Location = new System.Drawing.Point(6, 111);
            this.ChkMouseX2.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseX2.Name = "ChkMouseX2";
            this.ChkMouseX2.Size = new System.Drawing.Size(70, 17);
            this.ChkMouseX2.TabIndex = 29;
            this.ChkMouseX2.Tag = "4";
            this.ChkMouseX2.Text = "XButton2";
            this.ChkMouseX2.UseVisualStyleBackColor = true;
            this.ChkMouseX2.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // ChkMouseX1
            // 
            this.ChkMouseX1.AutoSize = true;
            this.ChkMouseX1.Location = new System.Drawing.Point(6, 88);
            this.ChkMouseX1.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseX1.Name = "ChkMouseX1";
            this.ChkMouseX1.Size = new System.Drawing.Size(70, 17);
            this.ChkMouseX1.TabIndex = 28;
            this.ChkMouseX1.Tag = "3";
            this.ChkMouseX1.Text = "XButton1";
            this.ChkMouseX1.UseVisualStyleBackColor = true;
            this.ChkMouseX1.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // ChkMouseButtonRight
            // 
            this.ChkMouseButtonRight.AutoSize = true;
            this.ChkMouseButtonRight.Location = new System.Drawing.Point(6, 65);
            this.ChkMouseButtonRight.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseButtonRight.Name = "ChkMouseButtonRight";
            this.ChkMouseButtonRight.Size = new System.Drawing.Size(120, 17);
            this.ChkMouseButtonRight.TabIndex = 27;
            this.ChkMouseButtonRight.Tag = "2";
            this.ChkMouseButtonRight.Text = "Right Mouse Button";
            this.ChkMouseButtonRight.UseVisualStyleBackColor = true;
            this.ChkMouseButtonRight.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // ChkMouseButtonMiddle
            // 
            this.ChkMouseButtonMiddle.AutoSize = true;
            this.ChkMouseButtonMiddle.Location = new System.Drawing.Point(6, 42);
            this.ChkMouseButtonMiddle.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseButtonMiddle.Name = "ChkMouseButtonMiddle";
            this.ChkMouseButtonMiddle.Size = new System.Drawing.Size(126, 17);
            this.ChkMouseButtonMiddle.TabIndex = 26;
            this.ChkMouseButtonMiddle.Tag = "1";
            this.ChkMouseButtonMiddle.Text = "Middle Mouse Button";
            this.ChkMouseButtonMiddle.UseVisualStyleBackColor = true;
            this.ChkMouseButtonMiddle.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // ChkMouseButtonLeft
            // 
            this.ChkMouseButtonLeft.AutoSize = true;
            this.ChkMouseButtonLeft.Location = new System.Drawing.Point(6, 19);
            this.ChkMouseButtonLeft.Margin = new System.Windows.Forms.Padding(2);
            this.ChkMouseButtonLeft.Name = "ChkMouseButtonLeft";
            this.ChkMouseButtonLeft.Size = new System.Drawing.Size(113, 17);
            this.ChkMouseButtonLeft.TabIndex = 25;
            this.ChkMouseButtonLeft.Tag = "0";
            this.ChkMouseButtonLeft.Text = "Left Mouse Button";
            this.ChkMouseButtonLeft.UseVisualStyleBackColor = true;
            this.ChkMouseButtonLeft.CheckedChanged += new System.EventHandler(this.ChkMouseButtonLeft_CheckedChanged);
            // 
            // tabJoy
            // 
            this.tabJoy.Controls.Add(this.btnJoystickSettings);
            this.tabJoy.Controls.Add(this.button2);
            this.tabJoy.Controls.Add(this.label20);
            this.tabJoy.Controls.Add(this.groupBox6);
            this.tabJoy.Controls.Add(this.groupBox7);
            this.tabJoy.Controls.Add(this.groupBox4);
            this.tabJoy.Controls.Add(this.ChkGameRepeat);
            this.tabJoy.Controls.Add(this.groupBox2);
            this.tabJoy.Location = new System.Drawing.Point(4, 22);
            this.tabJoy.Name = "tabJoy";
            this.tabJoy.Size = new System.Drawing.Size(412, 415);
            this.tabJoy.TabIndex = 2;
            this.tabJoy.Text = "Game Controller";
            this.tabJoy.UseVisualStyleBackColor = true;
            this.tabJoy.Resize += new System.EventHandler(this.tabJoy_Resize);
            // 
            // btnJoystickSettings
            // 
            this.btnJoystickSettings.Location = new System.Drawing.Point(214, 384);
            this.btnJoystickSettings.Name = "btnJoystickSettings";
            this.btnJoystickSettings.Size = new System.Drawing.Size(135, 23);
            this.btnJoystickSettings.TabIndex = 398;
            this.btnJoystickSettings.Text = "XBE-6 Joystick Settings";
            this.btnJoystickSettings.UseVisualStyleBackColor = true;
            this.btnJoystickSettings.Click += new System.EventHandler(this.btnJoystickSettings_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(10, 384);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(99, 23);
            this.button2.TabIndex = 397;
            this.button2.Tag = "";
            this.button2.Text = "Clear Macro";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label20.Location = new System.Drawing.Point(265, 1);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(144, 12);
            this.label20.TabIndex = 394;
            this.label20.Text = "Requires game controller endpoint";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.label14);
            this.groupBox6.Controls.Add(this.label13);
            this.groupBox6.Controls.Add(this.label12);
            this.groupBox6.Controls.Add(this.label11);
            this.groupBox6.Controls.Add(this.txtSliderabs);
            this.groupBox6.Controls.Add(this.ChkGameAbsSlider);
            this.groupBox6.Controls.Add(this.txtZabs);
            this.groupBox6.Controls.Add(this.ChkGameAbsZ);
            this.groupBox6.Controls.Add(this.txtZrabs);
            this.groupBox6.Controls.Add(this.ChkGameAbsZr);
            this.groupBox6.Controls.Add(this.label4);
            this.groupBox6.Controls.Add(this.txtYabs);
            this.groupBox6.Controls.Add(this.label10);
            this.groupBox6.Controls.Add(this.txtXabs);
            this.groupBox6.Controls.Add(this.ChkGameAbsXY);
            this.groupBox6.Location = new System.Drawing.Point(9, 264);
            this.groupBox6.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox6.Size = new System.Drawing.Size(340, 87);
            this.groupBox6.TabIndex = 45;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Joystick/Sliders Absolute Position";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(91, 66);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(67, 13);
            this.label14.TabIndex = 63;
            this.label14.Text = "(-127 to 127)";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(266, 42);
            this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(67, 13);
            this.label13.TabIndex = 62;
            this.label13.Text = "(-127 to 127)";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(91, 43);
            this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(67, 13);
            this.label12.TabIndex = 61;
            this.label12.Text = "(-127 to 127)";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(202, 20);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(67, 13);
            this.label11.TabIndex = 58;
            this.label11.Text = "(-127 to 127)";
            // 
            // txtSliderabs
            // 
            this.txtSliderabs.Location = new System.Drawing.Point(60, 63);
            this.txtSliderabs.Margin = new System.Windows.Forms.Padding(2);
            this.txtSliderabs.Name = "txtSliderabs";
            this.txtSliderabs.Size = new System.Drawing.Size(28, 20);
            this.txtSliderabs.TabIndex = 56;
            this.txtSliderabs.Text = "64";
            this.txtSliderabs.TextChanged += new System.EventHandler(this.txtSliderabs_TextChanged);
            // 
            // ChkGameAbsSlider
            // 
            this.ChkGameAbsSlider.AutoSize = true;
            this.ChkGameAbsSlider.Location = new System.Drawing.Point(6, 64);
            this.ChkGameAbsSlider.Margin = new System.Windows.Forms.Padding(2);
            this.ChkGameAbsSlider.Name = "ChkGameAbsSlider";
            this.ChkGameAbsSlider.Size = new System.Drawing.Size(55, 17);
            this.ChkGameAbsSlider.TabIndex = 55;
            this.ChkGameAbsSlider.Tag = "46";
            this.ChkGameAbsSlider.Text = "Slider:";
            this.ChkGameAbsSlider.UseVisualStyleBackColor = true;
            this.ChkGameAbsSlider.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // txtZabs
            // 
            this.txtZabs.Location = new System.Drawing.Point(234, 39);
            this.txtZabs.Margin = new System.Windows.Forms.Padding(2);
            this.txtZabs.Name = "txtZabs";
            this.txtZabs.Size = new System.Drawing.Size(28, 20);
            this.txtZabs.TabIndex = 53;
            this.txtZabs.Text = "64";
            this.txtZabs.TextChanged += new System.EventHandler(this.txtZabs_TextChanged);
            // 
            // ChkGameAbsZ
            // 
            this.ChkGameAbsZ.AutoSize = true;
            this.ChkGameAbsZ.Location = new System.Drawing.Point(179, 41);
            this.ChkGameAbsZ.Margin = new System.Windows.Forms.Padding(2);
            this.ChkGameAbsZ.Name = "ChkGameAbsZ";
            this.ChkGameAbsZ.Size = new System.Drawing.Size(58, 17);
            this.ChkGameAbsZ.TabIndex = 52;
            this.ChkGameAbsZ.Tag = "45";
            this.ChkGameAbsZ.Text = "Z Axis:";
            this.ChkGameAbsZ.UseVisualStyleBackColor = true;
            this.ChkGameAbsZ.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // txtZrabs
            // 
            this.txtZrabs.Location = new System.Drawing.Point(59, 40);
            this.txtZrabs.Margin = new System.Windows.Forms.Padding(2);
            this.txtZrabs.Name = "txtZrabs";
            this.txtZrabs.Size = new System.Drawing.Size(28, 20);
            this.txtZrabs.TabIndex = 50;
            this.txtZrabs.Text = "64";
            this.txtZrabs.TextChanged += new System.EventHandler(this.txtZrabs_TextChanged);
            // 
            // ChkGameAbsZr
            // 
            this.ChkGameAbsZr.AutoSize = true;
            this.ChkGameAbsZr.Location = new System.Drawing.Point(6, 42);
            this.ChkGameAbsZr.Margin = new System.Windows.Forms.Padding(2);
            this.ChkGameAbsZr.Name = "ChkGameAbsZr";
            this.ChkGameAbsZr.Size = new System.Drawing.Size(56, 17);
            this.ChkGameAbsZr.TabIndex = 49;
            this.ChkGameAbsZr.Tag = "44";
            this.ChkGameAbsZr.Text = "Z Rot:";
            this.ChkGameAbsZr.UseVisualStyleBackColor = true;
            this.ChkGameAbsZr.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(153, 20);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(17, 13);
            this.label4.TabIndex = 48;
            this.label4.Text = "Y:";
            // 
            // txtYabs
            // 
            this.txtYabs.Location = new System.Drawing.Point(170, 17);
            this.txtYabs.Margin = new System.Windows.Forms.Padding(2);
            this.txtYabs.Name = "txtYabs";
            this.txtYabs.Size = new System.Drawing.Size(28, 20);
            this.txtYabs.TabIndex = 47;
            this.txtYabs.Text = "127";
            this.txtYabs.TextChanged += new System.EventHandler(this.txtYabs_TextChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(88, 20);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(17, 13);
            this.label10.TabIndex = 46;
            this.label10.Text = "X:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtXabs
            // 
            this.txtXabs.Location = new System.Drawing.Point(105, 17);
            this.txtXabs.Margin = new System.Windows.Forms.Padding(2);
            this.txtXabs.Name = "txtXabs";
            this.txtXabs.Size = new System.Drawing.Size(28, 20);
            this.txtXabs.TabIndex = 41;
            this.txtXabs.Text = "127";
            this.txtXabs.TextChanged += new System.EventHandler(this.txtXabs_TextChanged);
            // 
            // ChkGameAbsXY
            // 
            this.ChkGameAbsXY.AutoSize = true;
            this.ChkGameAbsXY.Location = new System.Drawing.Point(6, 19);
            this.ChkGameAbsXY.Margin = new System.Windows.Forms.Padding(2);
            this.ChkGameAbsXY.Name = "ChkGameAbsXY";
            this.ChkGameAbsXY.Size = new System.Drawing.Size(85, 17);
            this.ChkGameAbsXY.TabIndex = 1;
            this.ChkGameAbsXY.Tag = "43";
            this.ChkGameAbsXY.Text = "X/Y Position";
            this.ChkGameAbsXY.UseVisualStyleBackColor = true;
            this.ChkGameAbsXY.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label2);
            this.groupBox7.Controls.Add(this.txtZrel);
            this.groupBox7.Controls.Add(this.ChkGameZrel);
            this.groupBox7.Controls.Add(this.label8);
            this.groupBox7.Controls.Add(this.txtYrel);
            this.groupBox7.Controls.Add(this.label9);
            this.groupBox7.Controls.Add(this.txtXrel);
            this.groupBox7.Controls.Add(this.ChkGameXYrel);
            this.groupBox7.Controls.Add(this.label6);
            this.groupBox7.Location = new System.Drawing.Point(9, 188);
            this.groupBox7.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox7.Size = new System.Drawing.Size(340, 67);
            this.groupBox7.TabIndex = 44;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "JoyStick/Z Rot. Relative Position";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(92, 43);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 13);
            this.label2.TabIndex = 60;
            this.label2.Text = "(-127 to 127)";
            // 
            // txtZrel
            // 
            this.txtZrel.Location = new System.Drawing.Point(60, 40);
            this.txtZrel.Margin = new System.Windows.Forms.Padding(2);
            this.txtZrel.Name = "txtZrel";
            this.txtZrel.Size = new System.Drawing.Size(28, 20);
            this.txtZrel.TabIndex = 58;
            this.txtZrel.Text = "25";
            this.txtZrel.TextChanged += new System.EventHandler(this.txtZrel_TextChanged);
            // 
            // ChkGameZrel
            // 
            this.ChkGameZrel.AutoSize = true;
            this.ChkGameZrel.Location = new System.Drawing.Point(6, 42);
            this.ChkGameZrel.Margin = new System.Windows.Forms.Padding(2);
            this.ChkGameZrel.Name = "ChkGameZrel";
            this.ChkGameZrel.Size = new System.Drawing.Size(56, 17);
            this.ChkGameZrel.TabIndex = 57;
            this.ChkGameZrel.Tag = "42";
            this.ChkGameZrel.Text = "Z Rot:";
            this.ChkGameZrel.UseVisualStyleBackColor = true;
            this.ChkGameZrel.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(153, 20);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(17, 13);
            this.label8.TabIndex = 56;
            this.label8.Text = "Y:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtYrel
            // 
            this.txtYrel.Location = new System.Drawing.Point(171, 17);
            this.txtYrel.Margin = new System.Windows.Forms.Padding(2);
            this.txtYrel.Name = "txtYrel";
            this.txtYrel.Size = new System.Drawing.Size(28, 20);
            this.txtYrel.TabIndex = 55;
            this.txtYrel.Text = "25";
            this.txtYrel.TextChanged += new System.EventHandler(this.txtYrel_TextChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(88, 20);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(17, 13);
            this.label9.TabIndex = 54;
            this.label9.Text = "X:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtXrel
            // 
            this.txtXrel.Location = new System.Drawing.Point(105, 17);
            this.txtXrel.Margin = new System.Windows.Forms.Padding(2);
            this.txtXrel.Name = "txtXrel";
            this.txtXrel.Size = new System.Drawing.Size(28, 20);
            this.txtXrel.TabIndex = 53;
            this.txtXrel.Text = "25";
            this.txtXrel.TextChanged += new System.EventHandler(this.txtXrel_TextChanged);
            // 
            // ChkGameXYrel
            // 
            this.ChkGameXYrel.AutoSize = true;
            this.ChkGameXYrel.Location = new System.Drawing.Point(6, 19);
            this.ChkGameXYrel.Margin = new System.Windows.Forms.Padding(2);
            this.ChkGameXYrel.Name = "ChkGameXYrel";
            this.ChkGameXYrel.Size = new System.Drawing.Size(85, 17);
            this.ChkGameXYrel.TabIndex = 52;
            this.ChkGameXYrel.Tag = "41";
            this.ChkGameXYrel.Text = "X/Y Position";
            this.ChkGameXYrel.UseVisualStyleBackColor = true;
            this.ChkGameXYrel.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(202, 20);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(67, 13);
            this.label6.TabIndex = 45;
            this.label6.Text = "(-127 to 127)";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.ChkGameNone);
            this.groupBox4.Controls.Add(this.ChkGameHat8);
            this.groupBox4.Controls.Add(this.ChkGameHat7);
            this.groupBox4.Controls.Add(this.ChkGameHat6);
            this.groupBox4.Controls.Add(this.ChkGameHat5);
            this.groupBox4.Controls.Add(this.ChkGameHat4);
            this.groupBox4.Controls.Add(this.ChkGameHat3);
            this.groupBox4.Controls.Add(this.ChkGameHat2);
            this.groupBox4.Controls.Add(this.ChkGameHat1);
            this.groupBox4.Location = new System.Drawing.Point(9, 135);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox4.Size = new System.Drawing.Size(340, 44);
            this.groupBox4.TabIndex = 39;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Point of View Hat";
            // 
            // ChkGameNone
            // 
            this.ChkGameNone.AutoSize = true;
            this.ChkGameNone.Location = new System.Drawing.Point(291, 19);
            this.ChkGameNone.Margin = new System.Windows.Forms.Padding(2);
            this.ChkGameNone.Name = "ChkGameNone";
            this.ChkGameNone.Size = new System.Drawing.Size(52, 17);
            this.ChkGameNone.TabIndex = 16;
            this.ChkGameNone.Tag = "40";
            this.ChkGameNone.Text = "None";
            this.ChkGameNone.UseVisualStyleBackColor = true;
            this.ChkGameNone.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // ChkGameHat8
            // 
            this.ChkGameHat8.AutoSize = true;
            this.ChkGameHat8.Location = new System.Drawing.Point(254, 19);
            this.ChkGameHat8.Margin = new System.Windows.Forms.Padding(2);
            this.ChkGameHat8.Name = "ChkGameHat8";
            this.ChkGameHat8.Size = new System.Drawing.Size(32, 17);
            this.ChkGameHat8.TabIndex = 15;
            this.ChkGameHat8.Tag = "39";
            this.ChkGameHat8.Text = "8";
            this.ChkGameHat8.UseVisualStyleBackColor = true;
            this.ChkGameHat8.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // ChkGameHat7
            // 
            this.ChkGameHat7.AutoSize = true;
            this.ChkGameHat7.Location = new System.Drawing.Point(218, 19);
            this.ChkGameHat7.Margin = new System.Windows.Forms.Padding(2);
            this.ChkGameHat7.Name = "ChkGameHat7";
            this.ChkGameHat7.Size = new System.Drawing.Size(32, 17);
            this.ChkGameHat7.TabIndex = 14;
            this.ChkGameHat7.Tag = "38";
            this.ChkGameHat7.Text = "7";
            this.ChkGameHat7.UseVisualStyleBackColor = true;
            this.ChkGameHat7.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // ChkGameHat6
            // 
            this.ChkGameHat6.AutoSize = true;
            this.ChkGameHat6.Location = new System.Drawing.Point(184, 19);
            this.ChkGameHat6.Margin = new System.Windows.Forms.Padding(2);
            this.ChkGameHat6.Name = "ChkGameHat6";
            this.ChkGameHat6.Size = new System.Drawing.Size(32, 17);
            this.ChkGameHat6.TabIndex = 13;
            this.ChkGameHat6.Tag = "37";
            this.ChkGameHat6.Text = "6";
            this.ChkGameHat6.UseVisualStyleBackColor = true;
        }
    }
}
