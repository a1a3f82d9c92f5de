/*
 * Builds a Device Specific Help menu from help files, sends configuration output reports to HID
 * devices, and handles form start-up and shutdown. It also decodes the selected macro entry into
 * the editor controls. The device setters share one lazily allocated buffer, wData. Each zeroes
 * that buffer, writes a command byte and arguments, then calls WriteData again while it returns
 * 404. Closing prompts for unsaved macros, backlighting and files, and may send an endpoint-change
 * report. ShowMacro reads MyMacroTable[currentsc], resets every selector through AllChecksOff, and
 * then checks boxes and fills text fields for the decoded category. Flags such as changeitchk,
 * dontchange and dontdo are cleared or raised around these programmatic control changes.
 */
using System;
using PIEHid32Net;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Linq;
using System.Linq;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        #region Event Handlers
        // Go through the help files available in the dev install folder and update the Device Specific Help menu strip menu.
        private void PopulateDeviceSpecificHelp()
        {
            // Searches devicedirectory and all its subfolders for .htm files. The array is kept in
            // DevHelpFiles so the click handler can find a file by the index stored in each item's
            // Tag.
            DevHelpFiles = Directory.GetFiles(devicedirectory, "*.htm", SearchOption.AllDirectories);

            // Makes one menu item per file found. If no files are found the array is empty and
            // nothing is added to the menu.
            var menuItems = new ToolStripMenuItem[DevHelpFiles.Count()];
            for (int i = 0; i < menuItems.Length; i++)
            {
                menuItems[i] = new ToolStripMenuItem();
                menuItems[i].Name = "deviceSpecificHelpToolStripMenuItem" + i;
                // The click handler reads this Tag back with Convert.ToInt32(Tag.ToString()) and
                // uses it as the DevHelpFiles index. The item order must therefore match the array
                // order.
                menuItems[i].Tag  = i;  // store index into DevHelpFiles
                // The visible text is only the file name without its folder or extension. For
                // example, a path ending in "Setup.htm" shows as "Setup".
                string name = Path.GetFileNameWithoutExtension(DevHelpFiles[i]);
                menuItems[i].Text = name;
                menuItems[i].Click += new EventHandler( deviceSpecificHelpToolStripMenuItem_Click);
            }

            // AddRange appends to whatever the drop-down already holds. Existing items are not
            // removed first.
            deviceSpecificHelpToolStripMenuItem.DropDownItems.AddRange(menuItems);
        }



        /// <summary>
        /// Linear search of MyCoordsTable for the first entry whose handle equals hnd. Returns that
        /// entry's index, from 0 to MAX_DEVICES-1, or -1 when no entry matches.
        /// </summary>
        private int GetdevtypeFromhnd(int hnd)
        {
            int diff = -1;
            for(int i = 0; i<MAX_DEVICES; i++)
            {
                if (MyCoordsTable[i].handle == hnd)
                {
                    diff = i;
                    break;
                }
            }

            return diff;
        }

        /// <summary>
        /// Chooses a behaviour from the device's MyCoordsTable entry. RGB-capable entries are
        /// driven by toggletimer. Entries with plain backlighting get a single report with command
        /// 0xB3, sub-byte 0x06 and state. Entries with neither, an hnd of -1, or a handle missing
        /// from the table do nothing.
        /// </summary>
        public void FlashDevice(int hnd, int state)
        {
            if (hnd == -1)
            {
                return;
            }
            // thishnd is recorded before the table lookup, so it is updated even when the handle
            // has no table entry.
            thishnd = hnd;

            int devtypediff = GetdevtypeFromhnd(hnd);
            if(devtypediff==-1)
            {
                return;
            }
            if(MyCoordsTable[devtypediff].blavailablergb)
            {
                // State 2 starts the toggle timer, sets toggleon, and returns without sending
                // anything to the device.
                if (state == 2)
                {
                    toggletimer.Enabled = true;
                    toggleon = true;
                    return;
                }
                // Any other state stops the timer. ToggleBacklights is then called once, but only
                // when toggleon is false.
                toggletimer.Enabled = false;
                if (!toggleon)
                {
                    ToggleBacklights(hnd);
                }
            }
            else if (MyCoordsTable[devtypediff].blavailable)
            {
                // wData is allocated once, sized by the WriteLength of the first device that
                // reaches here. The same array is reused afterwards by every writer in this file
                // and is never resized.
                if (wData == null)
                {
                    wData = new byte[devices[hnd].WriteLength];
                }
                // The whole buffer is zeroed so bytes left over from a previous command do not go
                // out in this report.
                for (int i = 0; i < devices[hnd].WriteLength; i++)
                {
                    wData[i] = 0;
                }
                // Report layout: byte 0 is 0, byte 1 is the command 0xB3, byte 2 is 0x06 and byte
                // 3 is the state. All later bytes are zero.
                wData[0] = 0;
                wData[1] = 0xB3;
                wData[2] = 0x06;
                wData[3] = (byte)state;
                // 404 is both the starting value and the result that repeats the write. Any other
                // result from WriteData ends the loop. The loop has no limit on how many times it
                // retries.
                int writeResult = 404;
                while (writeResult == 404)
                {
                    writeResult = devices[hnd].WriteData(wData);
                }
            }

        }
        /// <summary>
        /// Sends command 0xA8 with the resolution in byte 2. hnd must be a valid index into
        /// devices. The byte cast keeps only the low 8 bits, so 300 (0x12C) is sent as 44 (0x2C).
        /// </summary>
        public void SetResolution(int hnd, int res)
        {
            if (wData == null)
            {
                wData = new byte[devices[hnd].WriteLength];
            }
            for (int i = 0; i < devices[hnd].WriteLength; i++)
            {
                wData[i] = 0;
            }
            wData[0] = 0;
            wData[1] = 0xA8;
            wData[2] = ((byte)res);

            int writeResult = 404;
            while (writeResult == 404)
            {
                writeResult = devices[hnd].WriteData(wData);
            }
            // The cached resolution changes only when the final write result is 0. Any other
            // non-404 result leaves it unchanged.
            if(writeResult == 0)
            {
                resolution = res;
            }

        }

        /// <summary>
        /// Sends command 0xA1 with rot, cut to its low byte, in byte 2. Follows the same zero-fill
        /// and retry pattern as SetResolution.
        /// </summary>
        public void SetRotation(int hnd, int rot)
        {
            if (wData == null)
            {
                wData = new byte[devices[hnd].WriteLength];
            }
            for (int i = 0; i < devices[hnd].WriteLength; i++)
            {
                wData[i] = 0;
            }
            wData[0] = 0;
            wData[1] = 0xA1;
            wData[2] = ((byte)rot);

            int writeResult = 404;
            while (writeResult == 404)
            {
                writeResult = devices[hnd].WriteData(wData);
            }
            // tbrotate records the new rotation only when the write returns 0.
            if(writeResult == 0)
            {
                tbrotate = rot;
            }
        }

        /// <summary>
        /// Sends command 0xA2 with a 16-bit delay in little-endian order. For example, delay 1000
        /// (0x03E8) gives LowByte 0xE8 (232) and HighByte 0x03. Bits above 16 are dropped.
        /// </summary>
        public void SetClickLock(int hnd, int delay)
        {
            if (wData == null)
            {
                wData = new byte[devices[hnd].WriteLength];
            }
            for (int i = 0; i < devices[hnd].WriteLength; i++)
            {
                wData[i] = 0;
            }
            byte LowByte = (byte)delay;
            byte HighByte = (byte)(delay >> 8);
            wData[0] = 0;
            wData[1] = 0xA2;
            wData[2] = LowByte;
            wData[3] = HighByte;
            int writeResult = 404;
            while (writeResult == 404)
            {
                writeResult = devices[hnd].WriteData(wData);
            }
            // clicklockdelay keeps the full int delay, but only when the write returns 0.
            if(writeResult == 0)
            {
                clicklockdelay = delay;
            }
        }

        /// <summary>
        /// Sends command 0x95 with the twist value's low byte in byte 2. zaxiszrot is updated only
        /// when the write returns 0.
        /// </summary>
        public void SetJoystickTwist(int hnd, int thiszaxiszrot)
        {
            if (wData == null)
            {
                wData = new byte[devices[hnd].WriteLength];
            }
            for (int i = 0; i < devices[hnd].WriteLength; i++)
            {
                wData[i] = 0;
            }
            wData[0] = 0;
            wData[1] = 0x95;
            wData[2] = ((byte)thiszaxiszrot);

            int writeResult = 404;
            while (writeResult == 404)
            {
                writeResult = devices[hnd].WriteData(wData);
            }
            if (writeResult == 0)
            {
                zaxiszrot = thiszaxiszrot;
            }
        }

        /// <summary>
        /// Sends command 0x97 with the orientation's low byte in byte 2. joyorientation is updated
        /// only when the write returns 0.
        /// </summary>
        public void SetJoyOrientation(int hnd, int thisorientation)
        {
            if (wData == null)
            {
                wData = new byte[devices[hnd].WriteLength];
            }
            for (int i = 0; i < devices[hnd].WriteLength; i++)
            {
                wData[i] = 0;
            }
            wData[0] = 0;
            wData[1] = 0x97;
            wData[2] = ((byte)thisorientation);

            int writeResult = 404;
            while (writeResult == 404)
            {
                writeResult = devices[hnd].WriteData(wData);
            }
            if (writeResult == 0)
            {
                joyorientation = thisorientation;
            }
        }

        /// <summary>
        /// Launch Device Specific help
        /// </summary>
        private void deviceSpecificHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Recovers the DevHelpFiles index stored in the Tag by PopulateDeviceSpecificHelp.
            int index = Convert.ToInt32(((ToolStripMenuItem)sender).Tag.ToString());
            try
            {
                // Process.Start on a file path opens it with whatever program the shell has
                // associated with .htm files.
                Process.Start(DevHelpFiles[index]);
            }
            catch (Exception err)
            {
                // Any failure to launch is reported as a warning that shows the exception message
                // and the file path. The application carries on running.
                MessageBox.Show(err.Message + Environment.NewLine + DevHelpFiles[index] + " not found.", "Help File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        }


        private void Form1_Load(object sender, EventArgs e)
        {
            // Fixes richTextBox1's position and disables the New and Save actions. Enumerate is
            // called last, after these control states and the colour selection are set.
            richTextBox1.Left = 6;
            richTextBox1.Top = 50;
            newtoolStripButton.Enabled = false;
            newToolStripMenuItem.Enabled = false;
            saveasToolStripMenuItem.Enabled = false;
            savetoolStripButton.Enabled = false;
            saveToolStripMenuItem.Enabled = false;
            cboColor.SelectedIndex = 0;
            Enumerate();
        }


        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // timer1 is stopped first so it does not fire while devices are being closed.
            timer1.Enabled = false;
            // When the Flash menu item is checked, one report is sent to the selected device. It
            // uses the same layout as FlashDevice with state 1, but WriteData is called once with
            // no 404 retry. wData must already be allocated, because it is indexed here without a
            // null check.
            if (FlashtoolStripMenuItem.Checked)
            {
                if (selecteddevice != -1)
                {
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                    {
                        wData[i] = 0;
                    }
                    wData[0] = 0;
                    wData[1] = 0xB3;
                    wData[2] = 0x06;
                    wData[3] = 0x01;
                    devices[selecteddevice].WriteData(wData);
                }
            }
            // Errors thrown while unhooking gkh are swallowed so that shutdown continues.
            try
            {
                if (gkh != null)
                {
                    gkh.unhook();
                }
            }
            catch
            {

            }

            // Device notifications are unregistered before any device interface is closed.
            UnregisterDeviceNotification(Handle);
            // cbotodevice maps each device-list entry to an index in devices. Entries of -1 and
            // null devices are skipped, and every other interface is closed.
            for (int i = 0; i < CboDevices2.Items.Count; i++)
            {
                if (cbotodevice[i] != -1)
                {
                    if (devices[cbotodevice[i]] != null)
                    {
                        devices[cbotodevice[i]].CloseInterface();
                    }
                }
            }
            // Ends the whole process with exit code 0 once the interfaces are closed.
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Runs before the form closes. Setting e.Cancel keeps the form open. Offline mode only
        /// asks about the file. Online mode goes through four steps in order: device-write prompts,
        /// the file prompt, the KVM prompt, and finally an endpoint change.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (workingoffline)
            {
                // A non-empty selectedfile is saved in place through SaveFile. Without one, the
                // Save As handler is called instead.
                if (selectedfile != "")
                {
                    if (changes || blchangesfile)
                    {
                        DialogResult dialogResult = MessageBox.Show("Would you like to save your changes to the file: \n" + selectedfile + "?", title, MessageBoxButtons.YesNoCancel);
                        if (dialogResult == DialogResult.Yes)
                        {
                            SaveFile(selectedfile);
                        }
                        else if (dialogResult == DialogResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
                else
                {
                    if (changes || blchangesfile)
                    {
                        DialogResult dialogResult = MessageBox.Show("Would you like to save your changes to a file?", title, MessageBoxButtons.YesNoCancel);
                        if (dialogResult == DialogResult.Yes)
                        {

                            saveasToolStripMenuItem_Click(this, null);

                        }
                        else if (dialogResult == DialogResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
                // Offline work ends here, skipping the device prompts, the KVM check and the
                // endpoint logic.
                return;
            }

            // Each of the three combinations of the two pending-change flags gets its own prompt:
            // macros and backlighting together, macros only, or backlighting only.
            if (mismatch && blchanges)
            {

                DialogResult dialogResult = MessageBox.Show("There are unwritten macros and backlighting. Do you wish to save them to the device?", title, MessageBoxButtons.YesNoCancel);
                if (dialogResult == DialogResult.Yes)
                {
                    // On Yes, the backlighting and the macros are written and closing is
                    // cancelled. There is no return here, so the file and KVM steps below still
                    // run.
                    BtnSaveBacklighting_Click(this, null);
                    writeDeviceToolStripMenuItem_Click(this, null);
                    e.Cancel = true;
                }
                else if (dialogResult == DialogResult.No)
                {
                    // On No, both flags are cleared and the device is read back, discarding the
                    // unwritten edits before closing goes on.
                    mismatch = false;
                    blchanges = false;
                    readDeviceToolStripMenuItem_Click(this, null);
                }
                else if (dialogResult == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                if (mismatch && !blchanges)
                {

                    DialogResult dialogResult = MessageBox.Show("There are unwritten macros. Do you wish to save them to the device?", title, MessageBoxButtons.YesNoCancel);
                    if (dialogResult == DialogResult.Yes)
                    {

                        writeDeviceToolStripMenuItem_Click(this, null);
                        e.Cancel = true;
                    }
                    else if (dialogResult == DialogResult.No)
                    {
                        mismatch = false;
                        blchanges = false;
                        readDeviceToolStripMenuItem_Click(this, null);

                    }

                    else if (dialogResult == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else
                {
                    // Backlighting-only changes: on Yes they are written and closing carries on.
                    // On No nothing is written and no read-back happens.
                    if (!mismatch && blchanges)
                    {

                        DialogResult dialogResult = MessageBox.Show("There are unwritten backlighting changes. Do you wish to save them to the device?", title, MessageBoxButtons.YesNoCancel);
                        if (dialogResult == DialogResult.Yes)
                        {
                            BtnSaveBacklighting_Click(this, null);

                        }
                        else if (dialogResult == DialogResult.Cancel)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
            // The file prompt in online mode comes after the device prompts. It is still reached
            // when an earlier Yes has already set e.Cancel.
            if (selectedfile != "")
            {
                if (changes || blchangesfile)
                {
                    DialogResult dialogResult = MessageBox.Show("Would you like to save your changes to the file: \n" + selectedfile + "?", title, MessageBoxButtons.YesNoCancel);
                    if (dialogResult == DialogResult.Yes)
                    {
                        SaveFile(selectedfile);

                    }
                    else if (dialogResult == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            // Checks the product string for "KVM" in any letter case. On Yes, report 0xCC with
            // byte 2 set to 0x01 is sent and closing is allowed to proceed.
            if (selecteddevice != -1 && devices[selecteddevice].ProductString.ToUpper().Contains("KVM"))
            {
                DialogResult dialogResult = MessageBox.Show("KVM product detected, would you like to convert this to operating (KVM) mode?", title, MessageBoxButtons.YesNoCancel);
                if (dialogResult == DialogResult.Yes)
                {
                    toolStripStatusLabel1.Text = "Changing endpoint...";
                    // Refresh repaints so the status text and wait cursor show before the blocking
                    // write.
                    Refresh();
                    Cursor = Cursors.WaitCursor;
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                    {
                        wData[i] = 0;
                    }
                    wData[0] = 0;
                    wData[1] = 0xCC;
                    wData[2] = 0x01;
                    devices[selecteddevice].WriteData(wData);
                    // form4 is shown modally only when it is not already visible, because
                    // ShowDialog throws on a form that is already visible.
                    if (!program.form4.Visible)
                    {
                        program.form4.ShowDialog();
                    }
                    return;
                }
                if (dialogResult == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }

            int endpointdiff;
            // An endpointfrommacro of -1 means no endpoint was requested. Otherwise, the report is
            // sent only when the request differs from the endpoint found for the current Pid.
            if (endpointfrommacro != -1)
            {
                endpointdiff = GetEndpoint();
                if (endpointfrommacro != endpointdiff)
                {
                    if (selecteddevice != -1)
                    {
                        // dontenumerate is set and notifications are unregistered before the
                        // endpoint-change write is sent.
                        dontenumerate = true;
                        UnregisterDeviceNotification(Handle);
                        toolStripStatusLabel1.Text = "Changing endpoint...";
                        Refresh();
                        Cursor = Cursors.WaitCursor;
                        for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                        {
                            wData[i] = 0;
                        }
                        wData[0] = 0;
                        wData[1] = 0xCC;
                        // Byte 2 carries the requested endpoint index itself. For example,
                        // endpointfrommacro 2 sends 0x02.
                        wData[2] = (byte)endpointfrommacro;
                        devices[selecteddevice].WriteData(wData);
                        if (!program.form4.Visible)
                        {
                            program.form4.ShowDialog();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the selected device's Pid among the MAX_EP endpoints of MyCoordsTable[devtype].
        /// The loop never breaks, so the last match wins: if endpoints 0 and 2 both match, the
        /// result is 2. Returns -1 when there is no match or no selected device.
        /// </summary>
        private int GetEndpoint()
        {
            if (selecteddevice == -1)
            {
                return -1;
            }
            int endpointdiff = -1;
            for (int i = 0; i < MAX_EP; i++)
            {
                if (MyCoordsTable[devtype].endpoints[i].pid == devices[selecteddevice].Pid)
                {
                    endpointdiff = i;
                }
            }
            return endpointdiff;
        }

        /// <summary>
        /// Same search as GetEndpoint, but against devices[0] and only when kvmdevice is set.
        /// Otherwise it returns -1 straight away.
        /// </summary>
        private int GetEndpointKVM()
        {
            int endpointdiff = -1;
            if (!kvmdevice)
            {
                return -1;
            }
            for (int i = 0; i < MAX_EP; i++)
            {
                if (MyCoordsTable[devtype].endpoints[i].pid == devices[0].Pid)
                {
                    endpointdiff = i;
                }
            }
            return endpointdiff;
        }

        private void ShowMacro()
        {

            // While cleared is false, the current entry's fields are copied into SaveMacroData
            // before any control changes. macrojraw is not among the copied fields.
            if (cleared == false)
            {
                SaveMacroData.description = MyMacroTable[currentsc].description;
                SaveMacroData.macrotype = MyMacroTable[currentsc].macrotype;
                SaveMacroData.macroj = MyMacroTable[currentsc].macroj;
                SaveMacroData.modifierstate = MyMacroTable[currentsc].modifierstate;
                SaveMacroData.written = MyMacroTable[currentsc].written;
                SaveMacroData.LCDline1press = MyMacroTable[currentsc].LCDline1press;
                SaveMacroData.LCDline1release = MyMacroTable[currentsc].LCDline1release;
                SaveMacroData.LCDline2press = MyMacroTable[currentsc].LCDline2press;
                SaveMacroData.LCDline2release = MyMacroTable[currentsc].LCDline2release;
                SaveMacroData.LCDSpecialFunction = MyMacroTable[currentsc].LCDSpecialFunction;
            }
            TxtCustom.Enabled = false;


            ChkOtherCustom.Checked = false;

            // dontdo is raised around each of the four LCD radio-button resets and lowered again
            // after each one.
            dontdo = true;
            rdLCDBackspace.Checked = false;
            dontdo = false;
            dontdo = true;
            rdLCDClearBuffer.Checked = false;
            dontdo = false;
            dontdo = true;
            rdLCDSaveToBuffer.Checked = false;
            dontdo = false;
            dontdo = true;
            rdLCDSendBuffer.Checked = false;
            dontdo = false;


            // The category is macrotype divided by 100, using integer division: 312 gives 3. Types
            // 500 to 799 all become 5, so 650 maps to 5 rather than 6. -1 is set explicitly,
            // because -1 / 100 is 0 in C# and would otherwise be read as a keystroke macro.
            int macrotype = MyMacroTable[currentsc].macrotype / 100;
            if (MyMacroTable[currentsc].macrotype > 499 && MyMacroTable[currentsc].macrotype < 800)
            {
                macrotype = 5;
            }
            if (MyMacroTable[currentsc].macrotype == -1)
            {
                macrotype = -1;
            }
            // Clears every command check box except ChkRepeat, and every keystroke list, before
            // the chosen category fills its own controls.
            AllChecksOff(ChkRepeat);
            int mcnum = 0;
            switch (macrotype)
            {
                // An empty entry clears the RS232 fields. rs232btext1 is raised only while the two
                // RS232b text boxes are cleared.
                case -1:
                    txtRS232Ascii.Text = "";
                    txtRS232Bytes.Text = "";
                    rs232btext1 = true;
                    txtRS232bPress.Text = "";
                    txtRS232bRelease.Text = "";
                    rs232btext1 = false;
                    break;
                // Keystroke macros are loaded as HID codes and then rendered into the list box and
                // both rich text boxes, in that order.
                case 0:
                    //standard keystroke
                    LoadHidCodes();
                    LoadHidCodesToListBox();
                    FillRichtext();
                    FillRichtext2();
                    tabControl1.SelectedTab = tabKeys;
                    break;
                case 1:
                    //mouse command
                    ChkModAlt.Checked = false;
                    ChkModCtrl.Checked = false;
                    ChkModShift.Checked = false;
                    ChkModWin.Checked = false;
                    mcnum = MyMacroTable[currentsc].macrotype - 100;
                    // mcnum indexes mousecommands directly; 13 to 16 are the diagonals, which have
                    // no box of their own and check two arrows below.
                    if (mcnum < 13 || mcnum > 16)
                    {
                        changeitchk = false;
                        mousecommands[mcnum].Checked = true;
                        changeitchk = true;
                        string mcj = MyMacroTable[currentsc].macroj;
                        // macroj is read as two-character hex bytes spaced three characters apart,
                        // so Substring(6, 2) is the third byte. A string over 28 characters is
                        // checked for modifier code E0, E1, E2 or E3, which checks Ctrl, Shift,
                        // Alt or Win.
                        if (mcj.Length > 28)
                        {  //test for modifiers
                            string hexstr = mcj.Substring(6, 2);
                            if (hexstr == "E0")
                            {
                                ChkModCtrl.Checked = true;
                            }
                            else if (hexstr == "E1")
                            {
                                ChkModShift.Checked = true;
                            }
                            else if (hexstr == "E2")
                            {
                                ChkModAlt.Checked = true;
                            }
                            else if (hexstr == "E3")
                            {
                                ChkModWin.Checked = true;
                            }
                        }
                    }
                    else
                    {
                        switch (mcnum)
                        {
                            // Each diagonal checks two boxes: 13 checks 6 and 8, 14 checks 6 and
                            // 9, 15 checks 7 and 8, and 16 checks 7 and 9. changeitchk is restored
                            // only after the second box is checked.
                            case 13:
                                changeitchk = false;
                                mousecommands[6].Checked = true;
                                changeitchk = false;
                                mousecommands[8].Checked = true;
                                changeitchk = true;
                                break;
                            case 14:
                                changeitchk = false;
                                mousecommands[6].Checked = true;
                                changeitchk = false;
                                mousecommands[9].Checked = true;
                                changeitchk = true;
                                break;
                            case 15:
                                changeitchk = false;
                                mousecommands[7].Checked = true;
                                changeitchk = false;
                                mousecommands[8].Checked = true;
                                changeitchk = true;
                                break;
                            case 16:
                                changeitchk = false;
                                mousecommands[7].Checked = true;
                                changeitchk = false;
                                mousecommands[9].Checked = true;
                                changeitchk = true;
                                break;
                        }
                    }

                    // Commands above 5 search macroj for the markers F4, F5, F7 and F3 and read
                    // the byte that follows each one. A byte above 127 is negative in two's
                    // complement. For example, FB (251) after F4 shows 5 in TxtMouseLeft, while 05
                    // shows 5 in TxtMouseRight.
                    if (mcnum > 5)
                    {  //now X or Y translate
                        string mcj = MyMacroTable[currentsc].macroj.ToUpper();
                        int index = mcj.IndexOf("F4");
                        if (index != -1)
                        {
                            int val = HexToBin(mcj.Substring(index + 3, 2));
                            if (val > 127)
                            {
                                dontchange = true;
                                TxtMouseLeft.Text = ((-1) * (val - 256)).ToString();
                            }
                            else
                            {
                                dontchange = true;
                                TxtMouseRight.Text = val.ToString();
                            }
                        }
                        // F5 is decoded the same way: negative values go to TxtMouseUp and
                        // positive ones to TxtMouseDown.
                        index = mcj.IndexOf("F5");
                        if (index != -1)
                        {
                            int val = HexToBin(mcj.Substring(index + 3, 2));
                            if (val > 127)
                            {
                                dontchange = true;
                                TxtMouseUp.Text = ((-1) * (val - 256)).ToString();
                            }
                            else
                            {
                                dontchange = true;
                                TxtMouseDown.Text = val.ToString();
                            }
                        }
                        // For F7, negative values go to TxtMouseScrollDown and positive ones to
                        // TxtMouseScrollUp.
                        index = mcj.IndexOf("F7");
                        if (index != -1)
                        {
                            int val = HexToBin(mcj.Substring(index + 3, 2));
                            if (val > 127)
                            {
                                dontchange = true;
                                TxtMouseScrollDown.Text = ((-1) * (val - 256)).ToString();
                            }
                            else
                            {
                                dontchange = true;
                                TxtMouseScrollUp.Text = val.ToString();
                            }
                        }
                        // The search restarts in the text after the first F3. The coordinates
                        // therefore come from the bytes after the next F3. If there is only one
                        // F3, no absolute position is shown.
                        index = mcj.IndexOf("F3");
                        if (index != -1)
                        {
                            string mcj3 = mcj;
                            mcj3 = mcj.Substring(index + 3, mcj.Length - (index + 3));  // get X and Y bytes within this substring only
                            index = mcj3.ToUpper().IndexOf("F3");  // should then be the FIRST index always
                            if (index != -1)
                            {
                                // X and Y are 16-bit values with the low byte first. For example,
                                // bytes 20 03 give 3 * 256 + 32 = 800.
                                int Xlow = HexToBin(mcj3.Substring(index + 3, 2));     //lsb first
                                int Xhigh = HexToBin(mcj3.Substring(index + 6, 2));    //msb
                                int Ylow = HexToBin(mcj3.Substring(index + 9, 2));
                                int Yhigh = HexToBin(mcj3.Substring(index + 12, 2));
                                dontchange = true;
                                txtAbsX.Text = ((Xhigh * 256) + Xlow).ToString();
                                dontchange = true;
                                txtAbsY.Text = ((Yhigh * 256) + Ylow).ToString();
                            }
                        }
                    }

                    // The repeat box mirrors CheckForRepeat on the full macroj string. changeitchk
                    // is lowered around both outcomes.
                    if (CheckForRepeat(MyMacroTable[currentsc].macroj))
                    {
                        changeitchk = false;
                        ChkRepeatMouse.Checked = true;
                        changeitchk = true;
                    }
                    else
                    {
                        changeitchk = false;
                        ChkRepeatMouse.Checked = false;
                        changeitchk = true;
                    }
                    tabControl1.SelectedTab = tabMouse;
                    break;
                case 2:
                    //game
                    mcnum = MyMacroTable[currentsc].macrotype - 200;
                    if (mcnum > 31)
                    {
                        changeitchk = false;
                        gamecommands[mcnum].Checked = true;
                        changeitchk = true;
                    }
                    else
                    {
                        ParseOutGameButtons(RemoveA0Macro(MyMacroTable[currentsc].macroj, currentsc));
                    }

                    if (CheckForRepeat(MyMacroTable[currentsc].macroj))
                    {
                        changeitchk = false;
                        ChkGameRepeat.Checked = true;
                        changeitchk = true;
                    }
                    else
                    {
                        changeitchk = false;
                        ChkGameRepeat.Checked = false;
                        changeitchk = true;
                    }
                    string mcj2 = MyMacroTable[currentsc].macroj.ToUpper();
                    string gcomm = "";
                    int inc = -1;
                    // The axis command is the third byte, or the fourth when the third is FB. inc
                    // is the command's character offset, 6 or 9. Strings of 7 characters or fewer
                    // leave gcomm empty, so no axis branch runs.
                    if (mcj2.Length > 7)
                    {
                        if (mcj2.Substring(6, 2) == "FB")
                        {
                            gcomm = mcj2.Substring(9, 2);
                            inc = 9;
                        }
                        else
                        {
                            gcomm = mcj2.Substring(6, 2);
                            inc = 6;
                        }
                    }
                    if (gcomm == "EC")
                    {
                        //x rel first
                        int val = HexToBin(mcj2.Substring(inc + 3, 2));
                        // For EC, X uses normal two's complement, so F6 (246) shows -10. Y is
                        // shown with the opposite sign: 0A shows -10 and F6 shows 10.
                        if (val > 127)
                        {
                            val -= 256;
                        }

                        dontchange = true;
                        txtXrel.Text = val.ToString();
                        val = HexToBin(mcj2.Substring(inc + 6, 2));
                        if (val < 128)
                        {
                            val = (-1) * val;
                        }
                        else
                        {
                            val = 256 - val;
                        }

                        dontchange = true;
                        txtYrel.Text = val.ToString();
                    }
                    else if (gcomm == "ED")
                    {
                        // For ED, Z uses the same inverted sign as Y above, so 05 shows -5 and FB
                        // shows 5.
                        int val = HexToBin(mcj2.Substring(inc + 3, 2));
                        if (val < 128)
                        {
                            val = (-1) * val;
                        }
                        else
                        {
                            val = 256 - val;
                        }

                        dontchange = true;
                        txtZrel.Text = val.ToString();
                    }
                    else if (gcomm == "E9")
                    {
                        //x abs 
                        int val = HexToBin(mcj2.Substring(inc + 3, 2));
                        // For E9, absolute X and Y are decoded exactly like EC: X keeps its
                        // two's-complement sign and Y has its sign inverted.
                        if (val > 127)
                        {
                            val -= 256;
                        }

                        dontchange = true;
                        txtXabs.Text = val.ToString();
                        val = HexToBin(mcj2.Substring(inc + 6, 2));
                        if (val < 128)
                        {
                            val = (-1) * val;
                        }
                        else
                        {
                            val = 256 - val;
                        }

                        dontchange = true;
                        txtYabs.Text = val.ToString();
                    }
                    else if (gcomm == "EA")
                    {
                        int val = HexToBin(mcj2.Substring(inc + 3, 2));
                        // EA, EE and EF each hold one byte with a normal two's-complement sign,
                        // for example 80 (128) becomes -128. The values go to txtZrabs, txtZabs
                        // and txtSliderabs respectively.
                        if (val > 127)
                        {
                            val -= 256;
                        }

                        dontchange = true;
                        txtZrabs.Text = val.ToString();
                    }
                    else if (gcomm == "EE")
                    {
                        //zabs
                        int val = HexToBin(mcj2.Substring(inc + 3, 2));
                        if (val > 127)
                        {
                            val -= 256;
                        }

                        dontchange = true;
                        txtZabs.Text = val.ToString();
                    }
                    else if (gcomm == "EF")
                    {
                        //slider
                        int val = HexToBin(mcj2.Substring(inc + 3, 2));
                        if (val > 127)
                        {
                            val -= 256;
                        }

                        dontchange = true;
                        txtSliderabs.Text = val.ToString();
                    }
                    tabControl1.SelectedTab = tabJoy;
                    break;
                case 3:
                    //Multimedia
                    mcnum = MyMacroTable[currentsc].macrotype - 300;
                    changeitchk = false;
                    mediacommands[mcnum].Checked = true;
                    changeitchk = true;
                    if (CheckForRepeatMM(RemoveA0Macro(MyMacroTable[currentsc].macroj, currentsc)))
                    {
                        changeitchk = false;
                        ChkRepeatMedia.Checked = true;
                        changeitchk = true;
                    }
                    else
                    {
                        changeitchk = false;
                        ChkRepeatMedia.Checked = false;
                        changeitchk = true;
                    }
                    tabControl1.SelectedTab = tabMedia;
                    break;
                case 4:
                    //other
                    mcnum = MyMacroTable[currentsc].macrotype - 400;
                    // Other command 9 is the custom entry: it checks ChkOtherCustom and enables
                    // TxtCustom instead of a command box.
                    if (mcnum != 9)
                    {
                        changeitchk = false;
                        othercommands[mcnum].Checked = true;
                        changeitchk = true;
                    }
                    else
                    {
                        changeitchk = false;
                        ChkOtherCustom.Checked = true;
                        changeitchk = true;
                        TxtCustom.Enabled = true;
                    }
                    // Commands 0, 1, 10, 11 and 12 open the layer tab. Every other number opens
                    // the backlights tab.
                    if (mcnum == 0 || mcnum == 1 || mcnum == 10 || mcnum == 11 || mcnum == 12)
                    {
                        tabControl1.SelectedTab = tabLayer;
                    }
                    else
                    {
                        tabControl1.SelectedTab = tabBacklights;
                    }
                    break;
                case 5:
                    //alt codes
                    mcnum = MyMacroTable[currentsc].macrotype - 500;
                    changeitchk = false;
                    if (altcommands[mcnum] != null)
                    {
                        altcommands[mcnum].Checked = true;
                        changeitchk = true;
                        tabControl1.SelectedTab = tabAltCodes;
                    }
                    break;
                case 8:
                    //RS232
                    ParseRS232(MyMacroTable[currentsc].macroj);
                    tabControl1.SelectedTab = tabRS232;
                    break;
                // The LCD tab is selected before its key codes are loaded and rendered.
                case 9:
                    //LCD
                    tabControl1.SelectedTab = tabLCD;
                    LoadHidCodes();
                    LoadHidCodesToListBox();
                    FillRichtext();
                    FillRichtext2();
                    break;
                case 10:
                    //GPIO
                    mcnum = MyMacroTable[currentsc].macrotype - 1000;
                    changeitchk = false;
                    tabControl1.SelectedTab = tabGPIO;
                    // ShowGPIOMacroNew is given the whole macroj string to display.
                    ShowGPIOMacroNew(MyMacroTable[currentsc].macroj);
                    break;
                case 11:
                    // The press and release halves are parsed separately, and press is preferred
                    // when it is non-empty. If the matching radio button is already checked, the
                    // macro is displayed here. Otherwise only the button is switched. When both
                    // halves are empty, the tab does not change.
                    string macpress = ParseMIDI(MyMacroTable[currentsc].macroj, 1);
                    string macrelease = ParseMIDI(MyMacroTable[currentsc].macroj, 0);
                    if (macpress != "")
                    {
                        if (rbMIDIPress.Checked)
                        {
                            DisplayMIDIMacro(MyMacroTable[currentsc].macroj, 1);
                        }
                        else
                        {
                            rbMIDIPress.Checked = true;
                        }
                        tabControl1.SelectedTab = tabMIDI;
                    }
                    else if (macrelease != "")
                    {
                        if (rbMIDIRelease.Checked)
                        {
                            DisplayMIDIMacro(MyMacroTable[currentsc].macroj, 0);
                        }
                        else
                        {
                            rbMIDIRelease.Checked = true;
                        }
                        tabControl1.SelectedTab = tabMIDI;
                    }


                    break;
                case 12:
                    // RS232b macros are parsed from macroj before their tab is shown.
                    ParseRS232b(MyMacroTable[currentsc].macroj);
                    tabControl1.SelectedTab = tabRS232b;
                    break;

            }
            // These steps run for every category, including the empty entry.
            ShowLCDText();
            groupBox1.Enabled = true;
            // When the first tab is showing, the caret goes to the end of richTextBox1's text so
            // typing appends to it.
            if (tabControl1.SelectedIndex == 0 && richTextBox1.Visible)
            {
                richTextBox1.Focus();
                if (richTextBox1.Text != "")
                {
                    richTextBox1.Select(richTextBox1.Text.Length, 0);
                }
            }
            // Only macrotype 900 shows its written field in TxtCustom. Every other type shows
            // macroj there.
            if (MyMacroTable[currentsc].macrotype == 900)
            {
                TxtCustom.Text = MyMacroTable[currentsc].written;
            }
            else
            {
                TxtCustom.Text = MyMacroTable[currentsc].macroj;
            }
            // The raw macro string is shown for every entry, whatever its type.
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;

        }

        /// <summary>
        /// Clears all of the checked commands from check boxes at the right. Clears the lists of key commands and the keystroke text boxes.
        /// </summary>
        private void AllChecksOff(CheckBox thisChk)
        {
            // Each of the five command arrays is handled the same way. Null slots, thisChk and
            // unchecked boxes are skipped, and changeitchk is lowered only around each actual
            // uncheck.
            for (int i = 0; i < othercommands.Count(); i++)
            {
                if (othercommands[i] != null)
                {
                    if (thisChk != othercommands[i])
                    {
                        if (othercommands[i].Checked)
                        {
                            changeitchk = false;
                            othercommands[i].Checked = false;
                            changeitchk = true;
                        }
                    }
                }
            }
            for (int i = 0; i < mediacommands.Count(); i++)
            {
                if (mediacommands[i] != null)
                {
                    if (thisChk != mediacommands[i])
                    {
                        if (mediacommands[i].Checked)
                        {
                            changeitchk = false;
                            mediacommands[i].Checked = false;
                            changeitchk = true;
                        }
                    }
                }
            }
            for (int i = 0; i < gamecommands.Count(); i++)
            {
                if (gamecommands[i] != null)
                {
                    if (thisChk != gamecommands[i])
                    {
                        if (gamecommands[i].Checked)
                        {
                            changeitchk = false;
                            gamecommands[i].Checked = false;
                            changeitchk = true;
                        }
                    }
                }
            }
            for (int i = 0; i < mousecommands.Count(); i++)
            {
                if (mousecommands[i] != null)
                {
                    if (thisChk != mousecommands[i])
                    {
                        if (mousecommands[i].Checked)
                        {
                            changeitchk = false;
                            mousecommands[i].Checked = false;
                            changeitchk = true;
                        }
                    }
                }
            }
            for (int i = 0; i < altcommands.Count(); i++)
            {
                if (altcommands[i] != null)
                {
                    if (thisChk != altcommands[i])
                    {
                        if (altcommands[i].Checked)
                        {
                            changeitchk = false;
                            altcommands[i].Checked = false;
                            changeitchk = true;
                        }
                    }
                }

            }
            // The keystroke state is reset as well: both HID code lists, the press and release
            // counts, and both keystroke list boxes.
            hidcodespress.Clear();
            hidcodesrelease.Clear();
            presscnt = 0;
            releasecnt = 0;
            keystrokes[0].Items.Clear();
            keystrokes[1].Items.Clear();
            LblTest.Text = "";
            // changeit is lowered only while the two rich text boxes are emptied.
            changeit = false;
            richTextBox1.Text = "";
            richTextBox2.Text = "";
            changeit = true;
            listBox2.Items.Clear();
            listBox3.Items.Clear();
            if (richTextBox1.Visible)
            {
                richTextBox1.Focus();
            }
            // The line and list-box selections go back to 0 so they do not point into the emptied
            // lists.
            selectedline = 0;
            selectedlistbox = 0;
            // When ChkSeparation is on, RdRelease is unchecked as part of the reset.
            if (ChkSeparation.Checked && RdRelease.Checked)
            {
                RdRelease.Checked = false;
            }


        }


        #endregion
    }
}
