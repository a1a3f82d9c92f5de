/*
 * Handles a form's device selection, USB arrival, help and toolbar commands, and the editing of
 * keystroke macros. Choosing a device in CboDevices2 sets selecteddevice and devtype, sizes the
 * shared output buffer wData and sends HID command reports. It then either offers an endpoint
 * change or reads descriptor, settings, RGB backlighting and macros. Macros are edited as two
 * lists of space-separated hex strings, hidcodespress and hidcodesrelease. FillMacro packs these
 * lists into MyMacroTable[currentsc].macroj with a byte-count header. Flags such as changeitchk,
 * noupdown, lbnochange and dontchangergbint are raised around control assignments so the change
 * handlers can tell code-driven events from user events. Recording swaps a global keyboard hook in
 * and out.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Media;
using System.Linq;
using PIEHid32Net;
using Microsoft.Win32;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms.VisualStyles;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;

namespace TellaNor
{
    public partial class Form1 : System.Windows.Forms.Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Works on the newly chosen device. Every path resets the selected button and scan code
        /// and re-enables the file commands. It then branches three ways. A device with ReadLength
        /// 0 gets an endpoint-change prompt. Pid 0xD2 is probed with command 0xD6. Any other device
        /// has its descriptor, RS232, RGB and configuration read, followed by its macros.
        /// </summary>
        private void CboDevices2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The -1 check comes first so cbotodevice is never indexed with -1. Re-selecting the
            // device that is already active changes nothing.
            if (CboDevices2.SelectedIndex != -1 && selecteddevice == cbotodevice[CboDevices2.SelectedIndex])
            {
                return;
            }
            readtoolStripButton.Enabled = true;
            readDeviceToolStripMenuItem.Enabled = true;
            FlashtoolStripMenuItem.Enabled = true;
            convertToolStripMenuItem.Enabled = true;
            newtoolStripButton.Enabled = true;
            newToolStripMenuItem.Enabled = true;
            saveasToolStripMenuItem.Enabled = true;
            savetoolStripButton.Enabled = true;
            saveToolStripMenuItem.Enabled = true;
            workingoffline = false;
            // devtype is the combo index itself and indexes MyCoordsTable, while selecteddevice
            // goes through cbotodevice and indexes devices. Both are taken from the same
            // SelectedIndex.
            devtype = CboDevices2.SelectedIndex;
            currentcid = -1;
            currentsc = -1;
            SetToolStrip("");
            // With nothing selected, the device commands are disabled only when no device was
            // selected before. Otherwise they keep the enabled state set just above.
            if (devtype == -1)
            {
                if (selecteddevice == -1)
                {
                    readtoolStripButton.Enabled = false;
                    readDeviceToolStripMenuItem.Enabled = false;
                    savetoolStripButton.Enabled = false;
                    saveToolStripMenuItem.Enabled = false;
                    FlashtoolStripMenuItem.Enabled = false;
                    convertToolStripMenuItem.Enabled = false;
                }
                return;
            }
            selecteddevice = cbotodevice[CboDevices2.SelectedIndex];
            int length = devices[selecteddevice].WriteLength;
            // wData matches the device's output report length and is shared with the later calls
            // in this method and with GetRGBBacklighting.
            wData = new byte[length];
            // A device reporting no input length cannot answer read commands here, so the user is
            // offered an endpoint change instead.
            if (devices[selecteddevice].ReadLength == 0)
            {
                GoAwayLocked = false;
                locked = false;
                if (!locked)
                {
                    // Searches the 16 endpoint entries for the first whose pid matches the
                    // device's Pid. initialendpoint keeps its previous value if none matches.
                    for (int endp = 0; endp < 16; endp++)
                    {
                        if (devices[selecteddevice].Pid == MyCoordsTable[devtype].endpoints[endp].pid)
                        {
                            initialendpoint = endp;
                            break;
                        }
                    }
                    readDeviceToolStripMenuItem.Enabled = true;
                    writeDeviceToolStripMenuItem.Enabled = true;
                    readtoolStripButton.Enabled = true;
                    saveToolStripMenuItem.Enabled = true;
                    savetoolStripButton.Enabled = true;

                    DialogResult dialogResult = MessageBox.Show("X-keys detected with no PI Consumer endpoint. Do you wish to change the endpoint? A PI Consumer endpoint is required to read and modify macros.", title, MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.No)
                    {
                        // Declining leaves the device selected but disables reading and saving,
                        // and clears the macro display.
                        readDeviceToolStripMenuItem.Enabled = false;
                        writeDeviceToolStripMenuItem.Enabled = false;
                        readtoolStripButton.Enabled = false;
                        saveToolStripMenuItem.Enabled = false;
                        savetoolStripButton.Enabled = false;
                        toolStripStatusLabel1.Text = "";
                        toolStripLabel1.Text = "Device: " + MyCoordsTable[devtype].description + " | " + MyCoordsTable[devtype].unitid.ToString();
                        ClearAllMacros();
                    }
                    else if (dialogResult == DialogResult.Yes)
                    {
                        toolStripStatusLabel1.Text = "Changing endpoint...";
                        this.Refresh();
                        this.Cursor = Cursors.WaitCursor;
                        // Byte 0 is report ID 0, byte 1 holds command 0xCC and byte 2 the table's
                        // default endpoint. After the write, form4 is shown modally and the
                        // handler returns, skipping Deselect.
                        wData[0] = 0x0;
                        wData[1] = 0xCC;
                        wData[2] = MyCoordsTable[devtype].defaultep;
                        int ID = devices[selecteddevice].WriteData(wData);
                        // ShowDialog on a form that is already visible throws
                        // InvalidOperationException, so the dialog is opened only when hidden.
                        if (!program.form4.Visible)
                        {
                            program.form4.ShowDialog();
                        }
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Device is locked, it cannot be programmed without unlocking.", title, MessageBoxButtons.OK);
                    readDeviceToolStripMenuItem.Enabled = false;
                    writeDeviceToolStripMenuItem.Enabled = false;
                    saveToolStripMenuItem.Enabled = false;
                    savetoolStripButton.Enabled = false;
                    readtoolStripButton.Enabled = false;
                    GoAwayLocked = true;
                    selecteddevice = -1;
                    devtype = -1;
                    toolStripLabel1.Text = "No devices found";
                    readtoolStripButton.Enabled = false;
                    readDeviceToolStripMenuItem.Enabled = false;
                    savetoolStripButton.Enabled = false;
                    saveToolStripMenuItem.Enabled = false;
                    writeDeviceToolStripMenuItem.Enabled = false;
                    FlashtoolStripMenuItem.Enabled = false;
                    convertToolStripMenuItem.Enabled = false;
                }
            }
            else if (devices[selecteddevice].Pid == 0xD2)
            {
                readDeviceToolStripMenuItem.Enabled = true;
                writeDeviceToolStripMenuItem.Enabled = true;
                readtoolStripButton.Enabled = true;
                saveToolStripMenuItem.Enabled = true;
                savetoolStripButton.Enabled = true;
                // callNever is forced on for the descriptor exchange and put back after it.
                bool savedcallnever = devices[selecteddevice].callNever;
                devices[selecteddevice].callNever = true;
                // The whole report is zeroed so bytes left from an earlier command are not sent
                // along with 0xD6.
                for (int z = 0; z < length; z++)
                {
                    wData[z] = 0;
                }
                wData[0] = 0x0;
                wData[1] = 0xD6;
                int ID = devices[selecteddevice].WriteData(wData);
                byte[] buff = null;
                int cnt = 0;
                buff = new byte[80];
                buff[1] = 0x0;
                // Each read waits up to 100. The loop goes on while reads succeed with a report
                // whose byte 2 is not the echoed 0xD6, or while status is 304. A 304 adds 100 to
                // cnt and any other pass adds 1. Eleven 304 results in a row end the wait, since
                // cnt goes 100, 200, up to 1100, and the first value above 1000 breaks. Otherwise
                // it gives up after about a thousand non-matching reports.
                int status = devices[selecteddevice].BlockingReadData(ref buff, 100);
                while ((status == 0 && buff[2] != 0xD6) || status == 304)
                {
                    if (status == 304) { cnt = cnt + 99; }
                    cnt++;
                    if (cnt > 1000) { break; }
                    status = devices[selecteddevice].BlockingReadData(ref buff, 100);
                }
                // The saved callNever value is put back whether or not a matching reply arrived.
                devices[selecteddevice].callNever = savedcallnever;
                bool israildriveroriginal = false;
                // Byte 12 of the reply equal to 0xD2 selects the endpoint-change prompt. Any other
                // value leads to the unsupported-model message.
                if (buff[12] == 0xD2)
                {
                    israildriveroriginal = true;
                }
                if (israildriveroriginal)
                {
                    DialogResult dialogResult = MessageBox.Show("Original RailDriver detected. Macros can not be read or written in this endpoint, do you wish to change the endpoint? Changing endpoint available only on RailDriver II units.", title, MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.No)
                    {
                        readDeviceToolStripMenuItem.Enabled = false;
                        writeDeviceToolStripMenuItem.Enabled = false;
                        readtoolStripButton.Enabled = false;
                        saveToolStripMenuItem.Enabled = false;
                        savetoolStripButton.Enabled = false;
                        toolStripStatusLabel1.Text = "";
                        toolStripLabel1.Text = "Device: " + MyCoordsTable[devtype].description + " | " + MyCoordsTable[devtype].unitid.ToString();
                        ClearAllMacros();
                    }
                    else if (dialogResult == DialogResult.Yes)
                    {
                        // Same endpoint-change request as in the no-input-endpoint case: 0xCC with
                        // the table's default endpoint, then form4 modally.
                        toolStripStatusLabel1.Text = "Changing endpoint...";
                        this.Refresh();
                        this.Cursor = Cursors.WaitCursor;
                        wData[0] = 0x0;
                        wData[1] = 0xCC;
                        wData[2] = MyCoordsTable[devtype].defaultep;
                        int ID1 = devices[selecteddevice].WriteData(wData);
                        if (!program.form4.Visible)
                        {
                            program.form4.ShowDialog();
                        }
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Legacy RailDriver detected, this model is not supported in X-keys Basic Setup", title, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                // Reads run in a fixed order: descriptor, RS232 settings for this Pid, and RGB
                // backlighting only when the table flags it. Three Pids also get a configuration
                // read, each with its own command byte.
                GetDescriptor();
                GetRS232Settings(devices[selecteddevice].Pid);
                if (MyCoordsTable[devtype].blavailablergb)
                {
                    GetRGBBacklighting();
                }
                if (devices[selecteddevice].Pid == 0x547 || devices[selecteddevice].Pid == 0x54A)
                {
                    GetConfiguration(0xA1);
                }
                else if (devices[selecteddevice].Pid == 0x5B0)
                {
                    GetConfiguration(0xB6);
                }
                // A table entry with unitid -1 is treated as unusable. The selection is cleared
                // and all device commands are disabled.
                if (MyCoordsTable[devtype].unitid != -1)
                {
                    EnableTabs();
                    toolStripStatusLabel1.Text = "";
                    toolStripLabel1.Text = "Device: " + MyCoordsTable[devtype].description + " | " + MyCoordsTable[devtype].unitid.ToString();
                    // Assigning title to Text and reading it back resets the caption to the bare
                    // title. This drops any file name and asterisk that FillMacro appends.
                    this.Text = title;
                    title = this.Text;
                    // Macros are read from the device as soon as it is selected.
                    readDeviceToolStripMenuItem_Click(this, null);
                    // In duplicate mode the previously opened file is loaded over the freshly read
                    // macros. Reading, backlighting and large key setup are then disabled.
                    if (duplicateModeToolStripMenuItem.Checked)
                    {
                        if (selectedfile != "")
                        {
                            openforduplicate(selectedfile);
                            readtoolStripButton.Enabled = false;
                            readDeviceToolStripMenuItem.Enabled = false;
                            backlightingToolStripMenuItem.Enabled = false;
                            largeKeySetupToolStripMenuItem.Enabled = false;
                        }
                        else
                        {
                            MessageBox.Show("No file selected.  Must open a previously saved file in order to duplicate.");
                        }
                    }
                }
                else
                {
                    selecteddevice = -1;
                    devtype = -1;
                    toolStripLabel1.Text = "No devices found";
                    readtoolStripButton.Enabled = false;
                    readDeviceToolStripMenuItem.Enabled = false;
                    savetoolStripButton.Enabled = false;
                    saveToolStripMenuItem.Enabled = false;
                    writeDeviceToolStripMenuItem.Enabled = false;
                    FlashtoolStripMenuItem.Enabled = false;
                    convertToolStripMenuItem.Enabled = false;
                }
                // The cursor is reset only on this branch. The endpoint-change paths above leave
                // the wait cursor set and return.
                this.Cursor = Cursors.Default;
            }
            // Reached by every path that does not return early, including the locked and
            // unsupported cases.
            Deselect();
        }

        private void backlightingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            enterBacklightingSetupToolStripMenuItem1_Click(sender, e);
        }

        /// <summary>
        /// Returns the largest of the three components, for example (10, 200, 45) gives 200.
        /// </summary>
        private int GetRGBMaxValue(int r, int g, int b)
        {
            int[] array = { r, g, b };
            List<int> list = new List<int>(array);
            return list.Max();
        }

        /// <summary>
        /// Queries the device once per LED. For each of the 512 positions that has a bank1rgb LED
        /// index, it sends command 0xA7 with that index in byte 2 and waits for a reply echoing
        /// 0xA7. Reply bytes 4 to 9 become bank 1 and bank 2 RGB of the switch at that position.
        /// Bytes 14 and 15 are taken from every reply, so the intensities shown are those of the
        /// last LED queried.
        /// </summary>
        private void GetRGBBacklighting()
        {
            // Relies on wData having been sized for this device by
            // CboDevices2_SelectedIndexChanged.
            if (selecteddevice == -1)
            {
                return;
            }
            for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
            {
                wData[i] = 0;
            }
            wData[0] = 0x00;
            wData[1] = 0xA7;
            // The count is fixed at 512, so sc and bank1rgb must each hold at least 512 entries.
            for (int i = 0; i < 512; i++)
            {
                int switchnum = MyCoordsTable[devtype].sc[i];
                int lednum = i;
                if (MyCoordsTable[devtype].bank1rgb[lednum] == -1)
                {
                    continue;
                }
                int j = MyCoordsTable[devtype].bank1rgb[lednum];
                wData[2] = (byte)j;
                // The write is retried with no limit for as long as it returns 404.
                int status = 404;
                while (status == 404)
                {
                    status = devices[selecteddevice].WriteData(wData);
                }
                byte[] buff = null;
                int cnt = 0;
                buff = new byte[80];
                int stat = devices[selecteddevice].BlockingReadData(ref buff, 100);
                // Same bounded wait as the 0xD6 probe: eleven 304 results in a row, or about a
                // thousand non-matching reports, end it.
                while ((stat == 0 && buff[2] != 0xa7) || stat == 304)
                {
                    if (stat == 304) { cnt = cnt + 99; }
                    cnt++;
                    if (cnt > 1000) { break; }
                    stat = devices[selecteddevice].BlockingReadData(ref buff, 100);
                }
                // Positions with no switch (sc of -1) are still queried, but only their intensity
                // bytes are kept.
                if (switchnum != -1)
                {
                    MyMacroTable[switchnum].bank1r = buff[4];
                    MyMacroTable[switchnum].bank1g = buff[5];
                    MyMacroTable[switchnum].bank1b = buff[6];
                    MyMacroTable[switchnum].bank2r = buff[7];
                    MyMacroTable[switchnum].bank2g = buff[8];
                    MyMacroTable[switchnum].bank2b = buff[9];
                }
                bank1intensityrgb = buff[14];
                bank2intensityrgb = buff[15];
            }
            // The flag is raised only for the length of each assignment and lowered straight
            // after, so it is set whenever the control's value changes from here.
            dontchangergbint = true;
            numericUpDown1.Value = bank1intensityrgb;
            dontchangergbint = false;
            dontchangergbint = true;
            numericUpDown2.Value = bank2intensityrgb;
            dontchangergbint = false;
        }

        /// <summary>
        /// Handles WM_DEVICECHANGE (0x219). Only DBT_DEVICEARRIVAL (0x8000) of a device interface
        /// whose name contains vendor ID 05F3 triggers re-enumeration; removals match the test but
        /// do nothing. The dontenumerate and kvmexiting exits return without calling base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x219)
            {
                Int32 wPar = (Int32)m.WParam;
                Int32 lPar = (Int32)m.LParam;
                if (wPar == 0x8000 || wPar == 0x8004)
                { //0x8004 DBT_DEVICEREMOVECOMPLETE

                    // Offset 4 of the broadcast header is dbch_devicetype. DBT_DEVTYP_DEVICEINTERFACE
                    // is the only type whose layout matches the struct used below.
                    if (Marshal.ReadInt32(m.LParam, 4) == DBT_DEVTYP_DEVICEINTERFACE)
                    {
                        DEV_BROADCAST_DEVICEINTERFACE devnotif = (DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_DEVICEINTERFACE));
                        // ToUpper makes the vendor ID match case-insensitive.
                        if (devnotif.dbcc_name.ToUpper().IndexOf("USB#VID_05F3") != -1)
                        {
                            if (wPar == 0x8000)
                            {
                                if (dontenumerate)
                                {
                                    return;
                                }
                                // kvmexiting suppresses exactly one arrival: it is cleared by the
                                // first one it swallows.
                                if (kvmexiting)
                                {
                                    kvmexiting = false;
                                    return;
                                }
                                beep();
                                this.Cursor = Cursors.WaitCursor;
                                // Blocks the UI thread for one second before enumerating.
                                Thread.Sleep(1000);
                                int tries = 0;
                                EnumerationSuccess = false;
                                // Enumerate is called until it sets EnumerationSuccess, at most 11
                                // times, because tries reaches 11 before the break.
                                while (!EnumerationSuccess)
                                {
                                    Enumerate();
                                    tries++;
                                    if (tries > 10)
                                    {
                                        break;
                                    }
                                }
                                this.Cursor = Cursors.Default;
                                // kvmexit moves from 1 to 2 only after a successful enumeration.
                                // The serial number is read and form7 is switched from an OK
                                // message to a yes/no question.
                                if (EnumerationSuccess && kvmexit == 1)
                                {
                                    kvmexit = 2;
                                    ReadSerialNumber();
                                    program.form7.btnYes.Enabled = true;
                                    program.form7.btnNo.Enabled = true;
                                    program.form7.btnOK.Visible = false;
                                    program.form7.lblMessage.Text = "KVM mode successfully exited. Would you like to exit KVM mode permanently?";
                                }
                            }
                        }
                    }
                } //wParam == 0x8000 || wParam == 0x8004
            }
            base.WndProc(ref m);
        }

        private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // help.html is looked for next to the executable. If it is missing, the click does
            // nothing.
            string filename = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "help.html");
            if (File.Exists(filename))
            {
                OpenWithShell(filename);
            }
        }

        /// <summary>
        /// Opens a file or folder with the system's opener. Mono's shell execute cannot start one,
        /// so on Unix xdg-open is started by name.
        /// </summary>
        private static void OpenWithShell(string path)
        {
            // On Unix the path is wrapped in quotes inside the argument string so a path with
            // spaces reaches xdg-open as one argument.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                System.Diagnostics.Process.Start("xdg-open", "\"" + path + "\"");
            else
                System.Diagnostics.Process.Start(path);
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new modeless about box is created on every click.
            AboutBox1 about = new AboutBox1();
            about.Show();
        }

        private void savetoolStripButton_Click(object sender, EventArgs e)
        {
            // The toolbar buttons forward to their menu handlers with the form as sender and null
            // event args, so those handlers must not use e.
            saveToolStripMenuItem_Click(this, null);
        }

        private void newtoolStripButton_Click(object sender, EventArgs e)
        {
            newToolStripMenuItem_Click(this, null);
        }

        private void opentoolStripButton_Click(object sender, EventArgs e)
        {
            openToolStripMenuItem_Click(this, null);
        }

        private void readtoolStripButton_Click(object sender, EventArgs e)
        {
            readDeviceToolStripMenuItem_Click(this, null);
        }

        /// <summary>
        /// Switches layer for the selected button. Icons are redrawn only when a device is set. The
        /// macro is shown again only when a button is selected. For example, layer2offset 80, sc 5
        /// and layer 1 give currentsc 85.
        /// </summary>
        private void CboLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (devtype != -1)
            {
                ShowIcons();
            }
            if (currentcid != -1)
            {
                currentsc = CboLayer.SelectedIndex * MyCoordsTable[devtype].layer2offset + MyCoordsTable[devtype].sc[currentcid];
                groupBox1.Text = "Macro for: " + MyCoordsTable[devtype].buttonnames[currentcid] + ", Layer: " + CboLayer.Text;
                ShowMacro();
                ShowTarget(currentcid);
            }

        }

        /// <summary>
        /// Appends every release entry to the end of the press list and zeroes releasecnt. The
        /// release list itself is not cleared here.
        /// </summary>
        private void Combine()
        {
            presscnt = 0;
            int origCount = hidcodespress.Count;
            for (int i = 0; i < hidcodesrelease.Count; i++)
            {
                hidcodespress.Add(hidcodesrelease[i]);
                presscnt = presscnt + (hidcodespress[i].Trim().Length + 1) / 3;
            }
            releasecnt = 0;
            if (ChkSeparation.Checked && selectedlistbox == 1)
            {
                selectedline = origCount + selectedline;
            }
        }

        /// <summary>
        /// Reverses Combine. The trailing run of press entries that contain "FE" moves, in order,
        /// to the release list. For example, press ["04", "05", "FE 04", "FE 05"] becomes press
        /// ["04", "05"] and release ["FE 04", "FE 05"]. Both counts are then recomputed.
        /// </summary>
        private void Separate()
        {
            hidcodesrelease.Clear();
            int i = hidcodespress.Count;
            while (i-- > 0)
            {
                string evalstring = hidcodespress[i];
                // Contains matches "FE" anywhere in the entry. The backward scan stops at the
                // first entry without it, so an "FE" entry before that point stays in the press
                // list.
                if (!evalstring.Contains("FE"))
                {
                    break;
                }
                hidcodesrelease.Insert(0, evalstring);
            }

            List<string> tempCollection = new List<string>();
            for (int j = 0; j < (hidcodespress.Count - hidcodesrelease.Count); j++)
            {
                tempCollection.Add(hidcodespress[j]);
            }

            hidcodespress.Clear();
            for (int j = 0; j < tempCollection.Count; j++)
            {
                hidcodespress.Add(tempCollection[j]);
            }
            presscnt = 0;
            for (int j = 0; j < hidcodespress.Count; j++)
            {
                // Each entry is two-character hex bytes separated by single spaces, so (length +
                // 1) / 3 is its byte count. For example, "FD 0A" has length 5, and 6 / 3 gives 2.
                presscnt = presscnt + (hidcodespress[j].Trim().Length + 1) / 3;
            }
            releasecnt = 0;
            for (int j = 0; j < hidcodesrelease.Count; j++)
            {
                releasecnt = releasecnt + (hidcodesrelease[j].Trim().Length + 1) / 3;
            }
        }

        /// <summary>
        /// Packs the two lists into macroj. The layout is: a header of press and release byte
        /// counts, an optional "FB" repeat marker, the A0 block, the press codes, the A0 block
        /// again, then the release codes. For example, press "04" and "FD 0A" with release "FE 04",
        /// no A0 block and no repeat give "03 02 04 FD 0A FE 04".
        /// </summary>
        private void FillMacro()
        {
            if (devtype == -1)
            {
                return;
            }
            string a0block = GetA0Block(MyMacroTable[currentsc].macroj);
            // Assumes three characters per byte in the A0 block string.
            int a0cnt = a0block.Length / 3;
            string presscode = "";
            presscnt = 0;
            for (int j = 0; j < hidcodespress.Count; j++)
            {
                presscnt = presscnt + (hidcodespress[j].Trim().Length + 1) / 3;
            }
            presscnt = presscnt + a0cnt;
            // The repeat marker counts as one press byte, and only while the checkbox is both
            // checked and visible.
            if (ChkRepeat.Checked && ChkRepeat.Visible)
            {
                presscnt++;
                presscode = "FB ";
            }
            releasecnt = 0;
            for (int j = 0; j < hidcodesrelease.Count; j++)
            {
                releasecnt = releasecnt + (hidcodesrelease[j].Trim().Length + 1) / 3;
            }
            releasecnt = releasecnt + a0cnt;
            // Below 255 the press count is one byte. From 255 up, the long form is FF followed by
            // the high and low bytes, so 300 (0x012C) gives "FF 01 2C" and then the release byte.
            // The release count is always one byte, and the cast keeps only its low 8 bits.
            if (presscnt < 255)
            {
                // a0block is placed once in the header and again before the press codes, but a0cnt
                // is counted only once.
                presscode = BinToHex((byte)presscnt) + " " + BinToHex((byte)releasecnt) + " " + presscode + a0block;
            }
            else
            {
                byte presscntlow, presscnthi;
                presscntlow = (byte)(presscnt >> 0);
                presscnthi = (byte)(presscnt >> 8);
                presscode = "FF " + BinToHex(presscnthi) + " " + BinToHex(presscntlow) + " " + BinToHex((byte)releasecnt) + " " + presscode + a0block;
            }
            for (int j = 0; j < hidcodespress.Count; j++)
            {
                presscode = presscode + hidcodespress[j] + " ";
            }
            presscode = presscode + a0block;
            for (int j = 0; j < hidcodesrelease.Count; j++)
            {
                presscode = presscode + hidcodesrelease[j] + " ";
            }
            MyMacroTable[currentsc].macroj = presscode.Trim();
            LblTest.Text = presscode.Trim();
            // Types 400 and 401 take up the matching slot in the other layer. It is marked -1 and
            // given only the A0 part. offset is negated when layer 1 is selected, so it points
            // back to layer 0.
            if (MyMacroTable[currentsc].macrotype == 400 || MyMacroTable[currentsc].macrotype == 401)
            {
                int offset = MyCoordsTable[devtype].layer2offset;
                if (CboLayer.SelectedIndex == 1)
                {
                    offset = offset * -1;
                }
                // The other-layer slot gets a header with a0cnt as both counts, then the A0 block
                // twice. It is emptied when there is no A0 block.
                MyMacroTable[currentsc + offset].macrotype = -1;
                if (a0block != "")
                {
                    MyMacroTable[currentsc + offset].macroj = BinToHex((byte)a0cnt) + " " + BinToHex((byte)a0cnt) + " " + a0block + a0block.Trim();
                }
                else
                {
                    MyMacroTable[currentsc + offset].macroj = "";
                }
            }
            // The type is reset only after the 400/401 test, so that test still sees the previous
            // type.
            MyMacroTable[currentsc].macrotype = 0;
            // A keystroke macro replaces any other command type, so every command checkbox is
            // cleared.
            OnlyChecksOff();
            TxtCustom.Text = MyMacroTable[currentsc].macroj;

            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;
            LoadDescription(currentsc);

            // Marks unsaved changes. The asterisk caption is set only when a file is open.
            changes = true;
            if (selectedfile != "")
            {
                this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
            }
        }

        /// <summary>
        /// Unchecks every checked box across the four command arrays, skipping null slots.
        /// changeitchk is lowered around each assignment and raised again straight after.
        /// </summary>
        private void OnlyChecksOff()
        {
            for (int i = 0; i < othercommands.Count(); i++)
            {
                if (othercommands[i] != null)
                {
                    if (othercommands[i].Checked)
                    {
                        changeitchk = false;
                        othercommands[i].Checked = false;
                        changeitchk = true;
                    }
                }
            }
            for (int i = 0; i < mediacommands.Count(); i++)
            {
                if (mediacommands[i] != null)
                {
                    if (mediacommands[i].Checked)
                    {
                        changeitchk = false;
                        mediacommands[i].Checked = false;
                        changeitchk = true;
                    }
                }
            }
            for (int i = 0; i < gamecommands.Count(); i++)
            {
                if (gamecommands[i] != null)
                {
                    if (gamecommands[i].Checked)
                    {
                        changeitchk = false;
                        gamecommands[i].Checked = false;
                        changeitchk = true;
                    }
                }
            }
            for (int i = 0; i < mousecommands.Count(); i++)
            {
                if (mousecommands[i] != null)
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

        /// <summary>
        /// The button text doubles as the recording state. Starting resets interval and first,
        /// starts timer1, disables the menu and installs a fresh global keyboard hook wired to the
        /// key-down and key-up handlers. Stopping reverses this, clears lbnochange and drops the
        /// hook.
        /// </summary>
        private void BtnStart_Click(object sender, EventArgs e)
        {
            if (BtnStart.Text == "Start Recording")
            {
                BtnStart.Text = "Stop Recording";
                menuStrip1.Enabled = false; //If the menu is clicked as we start recording then the hook screws up.
                interval = 0;
                first = 0;
                timer1.Enabled = true;
                // Any existing hook is unhooked and released before a new one is made, so only one
                // hook delivers key events.
                if (gkh != null)
                {
                    gkh.unhook();
                    gkh = null;
                    System.GC.Collect();
                }
                gkh = new globalKeyboardHook();
                gkh.PattiKeyDown += new globalKeyboardHook.PattiKeyEventHandler(gkh_LorvarioKeyDown);
                gkh.PattiKeyUp += new globalKeyboardHook.PattiKeyEventHandler(gkh_LorvarioKeyUp);
            }
            else
            {
                timer1.Enabled = false;
                BtnStart.Text = "Start Recording";
                menuStrip1.Enabled = true;
                lbnochange = false;
                if (gkh != null)
                {
                    gkh.unhook();
                    gkh = null;
                    System.GC.Collect();
                }
            }
            // Focus returns to tabKeys after either action.
            tabKeys.Focus();
        }

        /// <summary>
        /// Edits macroj text in place to add or remove the "FB " repeat marker and adjust the press
        /// count. The local presscnt and releasecnt here shadow the fields of the same names, which
        /// stay unchanged.
        /// </summary>
        private void ChkRepeat_CheckedChanged(object sender, EventArgs e)
        {
            // A false flag marks a change made by code: it is restored and the event is ignored.
            if (!changeitchk)
            {
                changeitchk = true;
                return;
            }

            // Lowering changeitchk before unchecking makes the nested event return at once. This
            // call then carries on with Checked false and takes the removal branch.
            if (ChkRepeat.Checked == true && ChkSeparation.Checked == true)
            {
                MessageBox.Show("Not allowed with Automatic separation of press and release");
                changeitchk = false;
                ChkRepeat.Checked = false;
            }

            if (ChkRepeat.Checked == true && MyMacroTable[currentsc].macroj != "")
            {
                // The short form is "pp rr body". The marker is inserted at character 6, right
                // after the header, and the first byte is rewritten. For example, "02 01 04 05"
                // becomes "02 01 FB 04 05", then "03 01 FB 04 05".
                int presscnt = HexToBin(MyMacroTable[currentsc].macroj.Substring(0, 2));
                if (presscnt == 255)
                {
                    // The long form header "FF hh ll rr " is 12 characters. The 16-bit count goes
                    // up by one, so hh 01 and ll 2C (300) become 01 2D (301), and "FB " is placed
                    // before the body.
                    string tmp = MyMacroTable[currentsc].macroj.Substring(12, MyMacroTable[currentsc].macroj.Length - 12);
                    byte presscntlow = HexToBin(MyMacroTable[currentsc].macroj.Substring(6, 2));
                    byte presscnthi = HexToBin(MyMacroTable[currentsc].macroj.Substring(3, 2));
                    byte releasecnt = HexToBin(MyMacroTable[currentsc].macroj.Substring(9, 2));
                    int total = (presscnthi * 256) + presscntlow + 1;
                    presscntlow = (byte)(total >> 0);
                    presscnthi = (byte)(total >> 8);
                    MyMacroTable[currentsc].macroj = "FF " + BinToHex(presscnthi) + " " + BinToHex(presscntlow) + " " + BinToHex(releasecnt) + " FB " + tmp;
                }
                else
                {
                    MyMacroTable[currentsc].macroj = MyMacroTable[currentsc].macroj.Insert(6, "FB ");
                    presscnt++;
                    string rest = MyMacroTable[currentsc].macroj.Substring(3, MyMacroTable[currentsc].macroj.Length - 3);
                    MyMacroTable[currentsc].macroj = BinToHex((byte)presscnt) + " " + rest;
                }
            }
            else if (MyMacroTable[currentsc].macroj != "")
            {
                // Removal happens only when "FB " sits where insertion puts it. Otherwise macroj
                // is left as it is.
                int presscnt = HexToBin(MyMacroTable[currentsc].macroj.Substring(0, 2));
                int releasecnt = HexToBin(MyMacroTable[currentsc].macroj.Substring(3, 2));
                if (presscnt == 255 && MyMacroTable[currentsc].macroj.Substring(12, 3) == "FB ")
                {
                    // In the long form the body starts at character 12, or at 15 when it begins
                    // with "FB ". Only then are the first 15 characters cut off, which takes the
                    // marker with them.
                    string tmp = MyMacroTable[currentsc].macroj.Substring(15, MyMacroTable[currentsc].macroj.Length - 15);
                    byte presscntlow = HexToBin(MyMacroTable[currentsc].macroj.Substring(6, 2));
                    byte presscnthi = HexToBin(MyMacroTable[currentsc].macroj.Substring(3, 2));
                    releasecnt = HexToBin(MyMacroTable[currentsc].macroj.Substring(9, 2));
                    int total = (presscnthi * 256) + presscntlow - 1;
                    presscntlow = (byte)(total >> 0);
                    presscnthi = (byte)(total >> 8);
                    MyMacroTable[currentsc].macroj = "FF " + BinToHex(presscnthi) + " " + BinToHex(presscntlow) + " " + BinToHex((byte)releasecnt) + " " + tmp;
                }
                else if (presscnt != 255 && MyMacroTable[currentsc].macroj.Substring(6, 3) == "FB ")
                {
                    // The short form drops the marker at character 6 and lowers the press byte by
                    // one, keeping the release byte.
                    string rest = MyMacroTable[currentsc].macroj.Substring(9, MyMacroTable[currentsc].macroj.Length - 9);
                    MyMacroTable[currentsc].macroj = BinToHex((byte)(presscnt - 1)) + " " + BinToHex((byte)releasecnt) + " " + rest;
                }
            }
            // The text views and the icon and target for the current button are refreshed on every
            // path, including when nothing changed.
            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;
            ShowIconsSingle(currentcid, currentcid);
            if (currentcid != -1)
            {
                ShowTarget(currentcid);
            }
        }

        /// <summary>
        /// Unchecking enables both radio buttons and selects Press. Checking disables them, but is
        /// refused while repeat is on.
        /// </summary>
        private void ChkSeparation_CheckedChanged(object sender, EventArgs e)
        {
            if (!ChkSeparation.Checked)
            {
                RdPress.Enabled = true;
                RdRelease.Enabled = true;
                RdPress.Checked = true;
            }
            else
            {
                if (ChkRepeat.Checked)
                {
                    MessageBox.Show("Not allowed for Repeating Key");
                    // Unchecking here re-enters this handler through its unchecked branch before
                    // the two lines below run.
                    ChkSeparation.Checked = false;
                }
                RdPress.Enabled = false;
                RdRelease.Enabled = false;
            }

        }

        /// <summary>
        /// Removes the selected entry from the list chosen by selectedlistbox, 0 for press and 1
        /// for release, then from the matching list box. It rebuilds the macro and text views
        /// afterwards. A line past the end of the list leaves everything unchanged.
        /// </summary>
        private void BtnDelete_Click(object sender, EventArgs e)
        {
            if (keystrokes[selectedlistbox].Items.Count == 0)
            {
                return;
            }
            if (selectedline != -1)
            {
                if (selectedlistbox == 0)
                {
                    if (selectedline < hidcodespress.Count)
                    {
                        hidcodespress.RemoveAt(selectedline);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    if (selectedline < hidcodesrelease.Count)
                    {
                        hidcodesrelease.RemoveAt(selectedline);
                    }
                    else
                    {
                        return;
                    }
                }
                keystrokes[selectedlistbox].Items.RemoveAt(selectedline);
                keystrokes[selectedlistbox].Refresh();
                FillMacro();
                LoadDescription(currentsc);
                FillRichtext();
                FillRichtext2();
            }
        }

        /// <summary>
        /// Adds a delay entry "FD xx", where xx is the spin value divided by 10. For example, 250
        /// gives 25, written "FD 19". The decimal-to-byte cast drops any fraction, and a quotient
        /// above 255 throws OverflowException. FillMacro recomputes both counts from the lists,
        /// replacing the increments made here.
        /// </summary>
        private void BtnTimeDelay_Click(object sender, EventArgs e)
        {
            // Requires a selected line even for the append path.
            if (selectedline == -1)
            {
                return;
            }
            // With no list box selection the delay is appended. Otherwise it is inserted at
            // selectedline in both the code list and the list box.
            if (keystrokes[selectedlistbox].SelectedIndex == -1)
            {
                if (selectedlistbox == 1)
                {
                    hidcodesrelease.Add("FD " + BinToHex((byte)(numUpDn.Value / 10)));
                    releasecnt = releasecnt + 2;
                }
                else
                {
                    hidcodespress.Add("FD " + BinToHex((byte)(numUpDn.Value / 10)));
                    presscnt = presscnt + 2;
                }
                keystrokes[selectedlistbox].Items.Add(numUpDn.Value.ToString() + " [msec]");
                FillMacro();
            }
            else
            {

                if (selectedlistbox == 1)
                {
                    releasecnt = releasecnt + 2;
                    hidcodesrelease.Insert(selectedline, "FD " + BinToHex((byte)(numUpDn.Value / 10)));
                }
                else
                {
                    presscnt = presscnt + 2;
                    hidcodespress.Insert(selectedline, "FD " + BinToHex((byte)(numUpDn.Value / 10)));
                }
                keystrokes[selectedlistbox].Items.Insert(selectedline, numUpDn.Value.ToString() + " [msec]");
                selectedline = keystrokes[selectedlistbox].SelectedIndex;
                FillMacro();
            }
            // Advancing the line puts the next delay after this one.
            selectedline++;
        }

        /// <summary>
        /// Removing the hook while the spin box has focus keeps keys typed into it from being
        /// recorded. turnonkeycapture records that the hook must be restored when focus leaves.
        /// </summary>
        private void numUpDn_Enter(object sender, EventArgs e)
        {
            if (gkh != null)
            {
                gkh.unhook();
                gkh = null;
                System.GC.Collect();
                turnonkeycapture = true;
                menuStrip1.Enabled = true;
            }
        }

        private void numUpDn_Leave(object sender, EventArgs e)
        {
            // The hook is restored, and the menu disabled again, only if Enter took the hook away.
            if (turnonkeycapture == true)
            {
                if (gkh != null)
                {
                    gkh.unhook();
                    gkh = null;
                    System.GC.Collect();
                }
                gkh = new globalKeyboardHook();
                gkh.PattiKeyDown += new globalKeyboardHook.PattiKeyEventHandler(gkh_LorvarioKeyDown);
                gkh.PattiKeyUp += new globalKeyboardHook.PattiKeyEventHandler(gkh_LorvarioKeyUp);
                turnonkeycapture = false;
                menuStrip1.Enabled = false;
            }
        }

        /// <summary>
        /// Rewrites the selected delay entry, in its list box text and its "FD" code, to the new
        /// value, then rebuilds the macro. The press list is checked first. noupdown skips updates
        /// made by the list box handlers. nolistbox is raised for the length of the update.
        /// </summary>
        private void numUpDn_ValueChanged(object sender, EventArgs e)
        {
            if (noupdown)
            {
                return;
            }
            nolistbox = true;
            if (listBox2.SelectedIndex != -1)
            {
                if (listBox2.Items[listBox2.SelectedIndex].ToString().Contains("[msec]"))
                {
                    string tempString = numUpDn.Value.ToString();

                    listBox2.Items[listBox2.SelectedIndex] = tempString + " [msec]";
                    hidcodespress[listBox2.SelectedIndex] = "FD " + BinToHex((byte)(numUpDn.Value / 10));
                    FillMacro();
                }
            }
            else if (listBox3.SelectedIndex != -1)
            {
                if (listBox3.Items[listBox3.SelectedIndex].ToString().Contains("[msec]"))
                {
                    string tempString = numUpDn.Value.ToString();

                    listBox3.Items[listBox3.SelectedIndex] = tempString + " [msec]";
                    hidcodesrelease[listBox3.SelectedIndex] = "FD " + BinToHex((byte)(numUpDn.Value / 10));
                    FillMacro();
                }

            }

            nolistbox = false;
        }

        private void listBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While lbnochange is set, a selection change beeps and snaps back to selectedline
            // when that line exists.
            if (lbnochange)
            {
                SystemSounds.Beep.Play();
                if (selectedline < listBox2.Items.Count)
                {
                    listBox2.SelectedIndex = selectedline;
                }
                return;
            }
            if (listBox2.SelectedIndex == -1)
            {
                return;
            }
            selectedlistbox = 0;
            selectedline = listBox2.SelectedIndex;
            // Clearing the release selection raises listBox3's handler, which returns at its -1
            // check. This keeps exactly one list selected.
            listBox3.SelectedIndex = -1;
            string temp = listBox2.SelectedItem.ToString();
            if (temp.Contains("[msec]"))
            {
                // Parses the number before the bracket. For example, in "250 [msec]" the bracket
                // is at 4, so characters 0 to 2 give 250. noupdown stops the spin box from writing
                // the value back into the list.
                int i = temp.IndexOf("[");
                int previousVal = Convert.ToInt32(temp.Substring(0, i - 1).Trim());
                if (previousVal == numUpDn.Value)
                {
                    return;
                }
                noupdown = true;
                numUpDn.Value = previousVal;
                noupdown = false;
            }
        }

        private void listBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same snap-back as the press list, without the beep.
            if (lbnochange)
            {
                if (selectedline < listBox3.Items.Count)
                {
                    listBox3.SelectedIndex = selectedline;
                }
                return;
            }
            if (listBox3.SelectedIndex == -1)
            {
                return;
            }
            // Mirrors the press list handler for the release list, clearing the press selection
            // and loading a delay's value into the spin box.
            selectedlistbox = 1;
            selectedline = listBox3.SelectedIndex;
            listBox2.SelectedIndex = -1;
            string temp = listBox3.SelectedItem.ToString();
            if (temp.Contains("[msec]"))
            {
                int i = temp.IndexOf("[");
                int previousVal = Convert.ToInt32(temp.Substring(0, i - 1).Trim());
                if (previousVal == numUpDn.Value)
                {
                    return;
                }
                noupdown = true;
                numUpDn.Value = previousVal;
                noupdown = false;
            }
        }

        private void RbAdvanced_CheckedChanged(object sender, EventArgs e)
        {

        }

    }
}
