/*
 * Talks to the selected HID device and loads a saved button-programming file into the shared
 * tables. GetRS232Settings and GetDescriptor each send a one-byte command, poll BlockingReadData
 * until a reply echoes that command in byte 2, and unpack the reply into combo boxes,
 * MyCoordsTable[devtype] and fields on this form and form5. Delete4thPID, called from
 * GetDescriptor, can zero an endpoint so that EnableTabs, which ORs the endpoint bytes, no longer
 * counts it. openforduplicate parses the text file into MyMacroTable. BtnClear_Click saves the
 * current entry into SaveMacroData before blanking it, and BtnCancel_Click copies it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using PIEHid32Net;



namespace TellaNor
{
    public partial class Form1 : Form, PIEHid32Net.PIEDataHandler, PIEHid32Net.PIEErrorHandler
    {
        /// <summary>
        /// Asks the device for its serial settings and shows them in the second RS232 tab, or
        /// removes that tab when no matching reply comes back. It does nothing unless hasrs232 is
        /// set and a device is selected.
        /// </summary>
        public void GetRS232Settings(int pid)
        {
            if (hasrs232 != false && selecteddevice != -1)
            {
                // callNever is forced true for the whole exchange and the old value is put back at
                // the end, so the caller's setting is left as it was.
                bool callnevervalue = devices[selecteddevice].callNever;
                devices[selecteddevice].callNever = true;

                // The whole output report is zeroed first so that no bytes from an earlier command
                // follow the command byte.
                for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                    wData[j] = 0;
                wData[0] = 0;
                wData[1] = 0x8D;        // get rs232 settings

                // The write is repeated for as long as WriteData returns 404, with no limit on the
                // number of tries.
                int result = 404;
                while (result == 404)
                    result = devices[selecteddevice].WriteData(wData);

                byte[] rsdata = null;
                int go = 0;
                rsdata = new byte[80];
                rsdata[1] = 0;
                // Byte 2 of a good reply echoes the command, so reads that succeed but carry
                // another report are skipped.
                int rresult = devices[selecteddevice].BlockingReadData(ref rsdata, 100);
                while (rresult == 304 || (rresult == 0 && rsdata[2] != 0x8d))
                {
                    // Each 304 result adds 100 to go and every other skipped read adds 1, so the
                    // loop gives up after about ten 304 results or about a thousand unrelated
                    // reports.
                    if (rresult == 304)
                        go += 99;
                    go++;
                    if (go > 1000)
                        break;
                    rresult = devices[selecteddevice].BlockingReadData(ref rsdata, 100);
                }

                // go only goes above 1000 when the break was taken, and rresult is 0 only when
                // the loop ended on a matching reply, so together they mean one was received.
                if (go < 1001 && rresult == 0)
                {
                    // Bytes 3 and 4 are used directly as list indexes, while the data-bits and
                    // stop-bits bytes are shifted down: a data-bits value of 8 selects index 3 and
                    // a stop-bits value of 2 selects index 0. Values of 4 or less, or 1 or less,
                    // leave those two boxes unchanged.
                    cboBaudRate2.SelectedIndex = rsdata[3];
                    cboParity2.SelectedIndex = rsdata[4];
                    if (rsdata[5] > 4)
                        cboDataBits.SelectedIndex = rsdata[5] - 5;
                    if (rsdata[6] > 1)
                        cboStopBits.SelectedIndex = rsdata[6] - 2;
                }
                else
                {
                    // Without a reply the tab is taken off the control, and the key check avoids
                    // removing a tab that is already gone.
                    if (tabControl1.TabPages.IndexOfKey("tabRS232b") != -1)
                        tabControl1.TabPages.Remove(tabRS232b);
                }

                devices[selecteddevice].callNever = callnevervalue;
            }
        }

        /// <summary>
        /// Reads the device descriptor report and copies its fields into MyCoordsTable[devtype],
        /// the form fields, form5's labels and the menu enable states. It needs devtype and
        /// selecteddevice to point at the same device, and runs nothing when devtype is -1.
        /// </summary>
        public void GetDescriptor()
        {
            if (devtype != -1)
            {
                bool callnevervalue = devices[selecteddevice].callNever;
                devices[selecteddevice].callNever = true;

                for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                    wData[j] = 0;
                wData[0] = 0;
                wData[1] = 0xD6;
                // Unlike the RS232 request, this write is sent once and its result is not checked.
                devices[selecteddevice].WriteData(wData);

                byte[] idata = null;
                int idone = 0;
                idata = new byte[80];
                idata[1] = 0;
                int iresult = devices[selecteddevice].BlockingReadData(ref idata, 100);
                // Same polling as in GetRS232Settings: a 304 result counts as 100 tries, any other
                // non-matching report as 1, and the loop stops past 1000.
                while (iresult == 304 || (iresult == 0 && idata[2] != 0xD6))
                {
                    if (iresult == 304)
                        idone += 99;
                    idone++;
                    if (idone > 1000)
                        break;
                    iresult = devices[selecteddevice].BlockingReadData(ref idata, 100);
                }

                // Bytes 6 and 7 form a little-endian word; only the value 0xFFFF is copied into
                // sizeofeeprom, any other value leaves it unchanged.
                if (((idata[7] << 8) + idata[6]) == 0xFFFF)
                    MyCoordsTable[devtype].sizeofeeprom = 0xFFFF;

                // Byte 11 is the firmware number, and Delete4thPID uses it with the product id to
                // decide whether endpoint 3 stays in the table.
                Delete4thPID(devices[selecteddevice].Pid, idata[11]);

                // A unit id byte of 0xFF is stored as -1.
                int unitid = idata[1];
                if (unitid == 0xFF)
                    unitid = -1;

                MyCoordsTable[devtype].unitid = unitid;

                // Byte 4 is the low byte of the key map start; when keymapstartMSBByte names a
                // byte, that byte becomes the high byte. For example a low byte of 0x20 and a high
                // byte of 0x01 give 0x120, which is 288.
                MyCoordsTable[devtype].keymapstart = idata[4];
                if (keymapstartMSBByte != -1)
                    MyCoordsTable[devtype].keymapstart = (idata[keymapstartMSBByte] << 8) + idata[4];
                MyCoordsTable[devtype].layer2offset = idata[5];
                if (layer2offsetMSBByte != -1)
                    MyCoordsTable[devtype].layer2offset = (idata[layer2offsetMSBByte] << 8) + idata[5];

                int fw = idata[11];
                // For product 0x5A3 with firmware above 99 the high bytes are always taken from
                // bytes 17 and 14, overriding the values set just above.
                if (devices[selecteddevice].Pid == 0x5A3 && fw > 99)
                {
                    MyCoordsTable[devtype].layer2offset = (idata[17] << 8) + idata[5];
                    MyCoordsTable[devtype].keymapstart = (idata[14] << 8) + idata[4];

                }


                // Bytes 15 and 16 give MaxAddressToRead as a little-endian word, and bytes 17 and
                // 18 give the MIDI limit only when a MIDI macro table exists.
                MyCoordsTable[devtype].maxcols = idata[8];

                MaxAddressToRead = (idata[16] << 8) + idata[15];

                if (MyMacroTableMIDI != null)
                    MaxAddressToReadMIDI = (idata[18] << 8) + idata[17];

                int thispid = devices[selecteddevice].Pid;

                if ((thispid == 0x4E9 || thispid == 0x4EA || thispid == 0x4EB || thispid == 0x4EC))
                {
                    // Byte 26 is a divisor of 231, and the whole-number part of the result is
                    // matched against each baud item divided by 1000. For example a byte of 24
                    // gives 9.625, which matches an item of 9600, while the label shows 9625.
                    double bd = 231.0 / idata[26];
                    int mydata = (int)bd;

                    for (int hh = 0; hh < CboBaud.Items.Count; hh++)
                    {
                        int myint = Convert.ToInt32(CboBaud.Items[hh]) / 1000;
                        if (mydata == myint)
                        {
                            CboBaud.SelectedIndex = hh;
                            break;
                        }
                    }
                    LblBaudRate.Text = (bd * 1000).ToString();
                    // Only the byte values 0, 2 and 6 are recognised; any other value leaves the
                    // parity label and box as they were.
                    if (idata[28] == 0)
                    {
                        LblParity.Text = "None";
                        CboParity.SelectedIndex = 0;
                    }
                    else if (idata[28] == 2)
                    {
                        LblParity.Text = "Even";
                        CboParity.SelectedIndex = 1;
                    }
                    else if (idata[28] == 6)
                    {
                        LblParity.Text = "Odd";
                        CboParity.SelectedIndex = 2;
                    }

                }
                else if (thispid >= 0x5D0 && thispid <= 0x5D6)
                {
                    // Both product ranges read resolution, rotation and a 16-bit little-endian
                    // click-lock delay from the same byte positions.
                    resolution = idata[31];
                    clicklockdelay = (idata[34] << 8) + idata[33];
                    tbrotate = idata[32];
                }
                else if (thispid >= 0x5A9 && thispid <= 0x5AD)
                {
                    resolution = idata[31];
                    clicklockdelay = (idata[34] << 8) + idata[33];
                    tbrotate = idata[32];
                }
                else if (thispid >= 0x646 && thispid <= 0x64D)
                {
                    zaxiszrot = idata[35];
                    joyorientation = idata[22];
                }

                // All four GPIO and input flags are reset first, so a channel with no bit set in
                // the reply always ends up 0.
                xbloxgpioconfig[0] = 0;
                xbloxgpioconfig[1] = 0;
                xbloxgpioconfig[2] = 0;
                xbloxgpioconfig[3] = 0;
                xbloxinputconfig[0] = 0;
                xbloxinputconfig[1] = 0;
                xbloxinputconfig[2] = 0;
                xbloxinputconfig[3] = 0;
                // Byte 19 marks a channel as configured and byte 20 marks it as an input, and the
                // input flag is set only when both bits are set. For example byte 19 = 0x05 and
                // byte 20 = 0x04 give gpio 1,0,1,0 and input 0,0,1,0.
                if ((idata[19] & 0x01) == 0x01)
                {
                    xbloxgpioconfig[0] = 1;
                    if ((idata[20] & 0x01) == 0x01)
                        xbloxinputconfig[0] = 1;
                }
                if ((idata[19] & 0x02) == 0x02)
                {
                    xbloxgpioconfig[1] = 1;
                    if ((idata[20] & 0x02) == 0x02)
                        xbloxinputconfig[1] = 1;
                }
                if ((idata[19] & 0x04) == 0x04)
                {
                    xbloxgpioconfig[2] = 1;
                    if ((idata[20] & 0x04) == 0x04)
                        xbloxinputconfig[2] = 1;
                }
                if ((idata[19] & 0x08) == 0x08)
                {
                    xbloxgpioconfig[3] = 1;
                    if ((idata[20] & 0x08) == 0x08)
                        xbloxinputconfig[3] = 1;
                }

                // GoAwayLocked is cleared on every call and only set again when this reply shows a
                // lock.
                GoAwayLocked = false;
                // The lock check runs only for devices whose table entry gives a minimum firmware
                // for locking, and only when the firmware reaches it.
                if (MyCoordsTable[devtype].locking != -1 && fw >= MyCoordsTable[devtype].locking)
                {
                    // The lock state is the high nibble of the last byte of the read report: 0xF0
                    // to 0xFE means locked and disables reading, writing, saving, flashing and
                    // converting, a high nibble of 0 re-enables the read, write and save items,
                    // and any other value, including 0xFF, leaves the menus as they were.
                    if (((byte)idata[devices[selecteddevice].ReadLength - 1] & 0xf0) == 0xf0 && (byte)idata[devices[selecteddevice].ReadLength - 1] != 0xFF)
                    {
                        _ = MessageBox.Show("Device is locked, it cannot be programmed without unlocking.", program.form1.title, MessageBoxButtons.OK);
                        readDeviceToolStripMenuItem.Enabled = false;
                        readtoolStripButton.Enabled = false;
                        writeDeviceToolStripMenuItem.Enabled = false;
                        saveToolStripMenuItem.Enabled = false;
                        savetoolStripButton.Enabled = false;
                        GoAwayLocked = true;
                        FlashtoolStripMenuItem.Enabled = false;
                        convertToolStripMenuItem.Enabled = false;
                    }
                    else if (((byte)idata[devices[selecteddevice].ReadLength - 1] & 0xf0) == 0x00)
                    {
                        readDeviceToolStripMenuItem.Enabled = true;
                        readtoolStripButton.Enabled = true;
                        writeDeviceToolStripMenuItem.Enabled = true;
                        saveToolStripMenuItem.Enabled = true;
                        savetoolStripButton.Enabled = true;
                    }
                }

                // The product id is shown in decimal after the fixed prefix, and the unit id label
                // shows the raw byte, so 0xFF appears as 255 here.
                program.form5.lblVidPid.Text = "1523/" + thispid.ToString();
                program.form5.lblFirmware.Text = fw.ToString();
                program.form5.lblUnitID5.Text = idata[1].ToString();
                program.form5.lblOEMId.Text = devices[selecteddevice].Version.ToString();
                program.form5.lblsgid.Text = devices[selecteddevice].SerialNumberString;
                // Products above 0x523 and below 0x52B with firmware below 10 lose their LCD tab
                // and LCDavailable is cleared.
                if (thispid > 0x523 && thispid < 0x52B && fw < 10)
                {
                    MessageBox.Show("XK-16 LCD wrong firmware version, LCD features unavailable. Please contact Tech Support at tech@vendor.example or 555-0100.", title, MessageBoxButtons.OK);
                    LCDavailable = false;
                    if (tabControl1.TabPages.IndexOfKey("tabLCD") != -1)
                        tabControl1.TabPages.Remove(tabLCD);
                }

                // Copies each first-layer entry of sctocid to the same position plus layer2offset;
                // with layer2offset 80, entry 0 is copied to 80 and entry 79 to 159. This relies
                // on layer2offset having just been read from the reply.
                for (int i = 0; i < MyCoordsTable[devtype].layer2offset; i++)
                    MyCoordsTable[devtype].sctocid[i + MyCoordsTable[devtype].layer2offset] = MyCoordsTable[devtype].sctocid[i];

                devices[selecteddevice].callNever = callnevervalue;
            }
        }

        /// <summary>
        /// Enables only the tabs whose endpoint types the current device offers and puts an
        /// explanation on the others. It needs a valid devtype.
        /// </summary>
        private void EnableTabs()
        {
            tabKeys.Enabled = false;
            tabMouse.Enabled = false;
            tabJoy.Enabled = false;
            tabMedia.Enabled = false;
            tabMIDI.Enabled = false;
            label16.Text = "Requires keyboard endpoint";
            label19.Text = "Requires mouse endpoint";
            label20.Text = "Requires game controller endpoint";
            LblRequiresMM.Text = "Requires multimedia endpoint";
            LblRequiresMidi.Text = "Requires MIDI endpoint";

            // The epbyte of every endpoint is ORed into one mask, so a type is supported if any
            // endpoint carries its bit. For example endpoint bytes 0x01 and 0x0A give 0x0B, which
            // enables the key, mouse and media tabs and marks game controller and MIDI as not
            // supported. An endpoint zeroed by Delete4thPID adds nothing.
            byte tc = 0;
            for (int i = 0; i < MAX_EP; i++)
                tc |= MyCoordsTable[devtype].endpoints[i].epbyte;
            if ((tc & 0x01) == 0x01)
                tabKeys.Enabled = true;
            else
                label16.Text = "Keyboard not supported by device";

            if ((tc & 0x02) == 0x02)
                tabMouse.Enabled = true;
            else
                label19.Text = "Mouse not supported by device";

            if ((tc & 0x04) == 0x04)
                tabJoy.Enabled = true;
            else
                label20.Text = "Game Controller not supported by device";

            if ((tc & 0x08) == 0x08)
                tabMedia.Enabled = true;
            else
                LblRequiresMM.Text = "Multimedia not supported by device";

            if ((tc & 0x10) == 0x10)
                tabMIDI.Enabled = true;
            else
                LblRequiresMidi.Text = "Midi not supported by device";
        }

        /// <summary>
        /// Loads a saved text file into MyMacroTable, line by line, using the flags below to track
        /// which section each line belongs to. When no device is connected it switches to offline
        /// mode using the device description in the file.
        /// </summary>
        private void openforduplicate(string sfile)
        {
            selectedfile = sfile;
            StreamReader sr = File.OpenText(selectedfile);
            string line;
            int offset = 0;
            bool inlayer = false;
            bool inbk = false;
            bool devicelineread = false;
            while ((line = sr.ReadLine()) != null)
            {
                // An empty line ends the reading of the file, which also keeps the Substring(0, 1)
                // checks below from being reached with an empty line.
                if (line.Length < 1)
                    break;
                // The start of layer 1 wipes the macro text, description, type and all bank values
                // of every entry, so nothing from an earlier load survives.
                if (line == "L1 {")
                {
                    offset = 0;
                    inlayer = true;
                    inbk = false;
                    for (int i = 0; i < MAX_SC; i++)
                    {
                        MyMacroTable[i].macroj = "";
                        MyMacroTable[i].description = "";
                        MyMacroTable[i].macrotype = -1;
                        MyMacroTable[i].bank1 = -1;
                        MyMacroTable[i].bank2 = -1;
                        MyMacroTable[i].bank1r = -1;
                        MyMacroTable[i].bank1g = -1;
                        MyMacroTable[i].bank1b = -1;
                        MyMacroTable[i].bank2r = -1;
                        MyMacroTable[i].bank2g = -1;
                        MyMacroTable[i].bank2b = -1;
                    }
                }
                else if (line == "L2 {")
                {
                    // Layer 2 entries are stored at their code plus layer2offset; without a device
                    // type the offset stays at its old value.
                    if (devtype != -1)
                        offset = MyCoordsTable[devtype].layer2offset;
                    inlayer = true;
                    inbk = false;
                }
                else if (line.Substring(0, 1) == "D" && !devicelineread)
                {
                    devicelineread = true;
                    inlayer = false;
                    inbk = false;
                    string desc = line.Substring(2);
                    desc = desc.Remove(desc.Length - 1);
                    // With a device connected, a mismatched description asks whether to continue,
                    // and the default button is No.
                    if (selecteddevice != -1 && devtype != -1)
                    {
                        if (MyCoordsTable[devtype].description != desc)
                        {
                            if (MessageBox.Show("File does not match connected device. Continue?", title, MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button2) == DialogResult.No)
                            {
                                sr.Close();
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Without a connected device the product id comes from the description and
                        // the device data from the XML file; a -1 result from ReadXMLFile stops
                        // the load.
                        offlinepid = GetOfflinePid(desc);
                        workingoffline = true;
                        if (ReadXMLFile(offlinepid, 0, -1) == -1)
                        {
                            sr.Close();
                            return;
                        }

                        toolStripLabel1.Text = "Device: " + MyCoordsTable[devtype].description + " | " + MyCoordsTable[devtype].unitid + " (offline)";
                    }
                    // Both bank intensities are reset to -1 so that only values found later in
                    // this file are used.
                    bank1intensity = -1;
                    bank2intensity = -1;
                }
                else if (line.Substring(0, 1) == "G")
                {
                    inlayer = false;
                    inbk = false;
                }
                else if (line == "}")
                {
                    inlayer = false;
                    inbk = false;
                }
                else if (line != "}" && inlayer != false)
                {
                    inbk = false;

                    int i = HexToBin(line.Substring(0, 2));
                    MyMacroTable[i + offset].macroj = line.Substring(4);
                    int j = MyMacroTable[i + offset].macroj.IndexOf("}");
                    MyMacroTable[i + offset].macroj = MyMacroTable[i + offset].macroj.Remove(j);
                }
                else if (line == "Backlighting {")
                {
                    inlayer = false;
                    inbk = true;
                }
                else if (line.Contains("Bank1 Intensity") && inbk != false)
                {
                    // The intensity number is everything from the seventeenth character of the
                    // line.
                    bank1intensity = Convert.ToInt32(line.Substring(16, line.Length - 16));
                }
                else if (line.Contains("Bank2 Intensity") && inbk != false)
                {
                    bank2intensity = Convert.ToInt32(line.Substring(16, line.Length - 16));
                }
                else if (line != "}")
                {
                    // Other lines in the backlighting section hold a value after the equals sign;
                    // the two characters just before it name the bank, B1 or B2, and the text
                    // before those is the hex entry code. Lines naming neither bank are ignored.
                    if (inbk != false)
                    {
                        int i = line.IndexOf("=");
                        int intensity = Convert.ToInt32(line.Substring(i + 1, line.Length - (i + 1)));
                        int scnum = HexToBin(line.Substring(0, i - 2).Trim());
                        if (line.Substring(i - 2, 2) == "B1")
                            MyMacroTable[scnum].bank1 = intensity;
                        else if (line.Substring(i - 2, 2) == "B2")
                            MyMacroTable[scnum].bank2 = intensity;
                    }
                }
            }
            sr.Close();

            // Classifying and checking run only after the whole file has been read, because later
            // sections can still change the table.
            ClassifyMacros();
            CheckCurrentMacros();

            // firsttime is set before the backlights or the selection are redrawn.
            firsttime = true;
            if (groupBox13.Visible != false)
                ShowBacklights();
            else
                Deselect();

            newtoolStripButton.Enabled = true;
            newToolStripMenuItem.Enabled = true;
            saveasToolStripMenuItem.Enabled = true;
            savetoolStripButton.Enabled = true;
            saveToolStripMenuItem.Enabled = true;
            // Offline, the plain save items are turned off again while Save As stays on.
            if (workingoffline)
            {
                savetoolStripButton.Enabled = false;
                saveToolStripMenuItem.Enabled = false;
            }

            SetBacklighting();
            if (devtype != -1)
                LblInstruction.Text = "Click on a button to program it.";

            // A freshly loaded file counts as unchanged, and its name goes into the title bar
            // without the star used for changes.
            changes = false;
            this.Text = title + " - " + System.IO.Path.GetFileName(selectedfile);

        }

        /// <summary>
        /// Removes endpoint 3 from the device's table entry when the product id is in the list
        /// below and the firmware is below that product's threshold of 30, 5, 10 or 18. Any other
        /// product keeps the endpoint.
        /// </summary>
        private void Delete4thPID(int thispid, int thisversion)
        {
            if (devtype == -1)
                return;
            bool deleteit = false;

            switch (thispid)
            {
                case 0x403:
                    if (thisversion < 30)
                        deleteit = true;
                    break;
                case 0x404:
                    if (thisversion < 30)
                        deleteit = true;
                    break;
                case 0x405:
                    if (thisversion < 30)
                        deleteit = true;
                    break;
                case 0x441:
                    if (thisversion < 5)
                        deleteit = true;
                    break;
                case 0x442:
                    if (thisversion < 5)
                        deleteit = true;
                    break;
                case 0x443:
                    if (thisversion < 5)
                        deleteit = true;
                    break;
                case 0x461:
                    if (thisversion < 5)
                        deleteit = true;
                    break;
                case 0x462:
                    if (thisversion < 5)
                        deleteit = true;
                    break;
                case 0x463:
                    if (thisversion < 5)
                        deleteit = true;
                    break;
                case 0x419:
                    if (thisversion < 10)
                        deleteit = true;
                    break;
                case 0x41A:
                    if (thisversion < 10)
                        deleteit = true;
                    break;
                case 0x41B:
                    if (thisversion < 10)
                        deleteit = true;
                    break;
                case 0x46A:
                    if (thisversion < 10)
                        deleteit = true;
                    break;
                case 0x46B:
                    if (thisversion < 10)
                        deleteit = true;
                    break;
                case 0x46C:
                    if (thisversion < 10)
                        deleteit = true;
                    break;
                case 0x467:
                    if (thisversion < 10)
                        deleteit = true;
                    break;
                case 0x468:
                    if (thisversion < 10)
                        deleteit = true;
                    break;
                case 0x469:
                    if (thisversion < 10)
                        deleteit = true;
                    break;
                case 0x406:
                    if (thisversion < 18)
                        deleteit = true;
                    break;
                case 0x407:
                    if (thisversion < 18)
                        deleteit = true;
                    break;
                case 0x408:
                    if (thisversion < 18)
                        deleteit = true;
                    break;
                case 0x438:
                    if (thisversion < 18)
                        deleteit = true;
                    break;
                case 0x439:
                    if (thisversion < 18)
                        deleteit = true;
                    break;
                case 0x43A:
                    if (thisversion < 18)
                        deleteit = true;
                    break;
                default:
                    break;
            }
            if (deleteit == true)
            {
                // A zero epbyte means EnableTabs no longer counts this endpoint's types.
                MyCoordsTable[devtype].endpoints[3].consumer = false;
                MyCoordsTable[devtype].endpoints[3].pid = 0xFFFF;
                MyCoordsTable[devtype].endpoints[3].epbyte = 0;
            }
        }

        /// <summary>
        /// Clears the macro of the selected entry after saving a copy in SaveMacroData, which
        /// BtnCancel_Click copies back.
        /// </summary>
        private void BtnClear_Click(object sender, EventArgs e)
        {
            if (devtype == -1)
                return;

            cleared = true;

            interval = 0;
            first = 0;
            SaveMacroData.description = MyMacroTable[currentsc].description;
            SaveMacroData.macrotype = MyMacroTable[currentsc].macrotype;
            SaveMacroData.macroj = MyMacroTable[currentsc].macroj;
            SaveMacroData.modifierstate = MyMacroTable[currentsc].modifierstate;
            SaveMacroData.written = MyMacroTable[currentsc].written;
            SaveMacroData.LCDSpecialFunction = MyMacroTable[currentsc].LCDSpecialFunction;
            SaveMacroData.LCDline1press = MyMacroTable[currentsc].LCDline1press;
            SaveMacroData.LCDline1release = MyMacroTable[currentsc].LCDline1release;
            SaveMacroData.LCDline2press = MyMacroTable[currentsc].LCDline2press;
            SaveMacroData.LCDline2release = MyMacroTable[currentsc].LCDline2release;

            // The macro text is not simply emptied; RemoveMacro keeps only an FC 04 A0 or FC 06 A0
            // segment, if the text has one in a recognised place.
            MyMacroTable[currentsc].macroj = RemoveMacro(MyMacroTable[currentsc].macroj);
            MyMacroTable[currentsc].macrotype = -1;
            MyMacroTable[currentsc].description = "";

            MyMacroTable[currentsc].LCDline1press = "";
            MyMacroTable[currentsc].LCDline1release = "";
            MyMacroTable[currentsc].LCDline2press = "";
            MyMacroTable[currentsc].LCDline2release = "";
            MyMacroTable[currentsc].LCDSpecialFunction = -1;
            // Types 400, 401, 411 and 412 span both layers, so the matching entry on the other
            // layer is cleared as well, found from the layer-1 index.
            if (SaveMacroData.macrotype == 400 || SaveMacroData.macrotype == 401 || SaveMacroData.macrotype == 411 || SaveMacroData.macrotype == 412)
            {
                // The layer-1 index is found by taking off layer2offset when that stays
                // non-negative. With an offset of 80, entry 85 gives 5 and entry 5 stays 5, so
                // entries 5 and 85 are both cleared.
                int tempsc = currentsc;
                if ((currentsc - MyCoordsTable[devtype].layer2offset) >= 0)
                    tempsc = currentsc - MyCoordsTable[devtype].layer2offset;
                MyMacroTable[0 + tempsc].macrotype = -1;
                MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macrotype = -1;

                MyMacroTable[0 + tempsc].macroj = RemoveMacro(MyMacroTable[0 + tempsc].macroj);
                MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = RemoveMacro(MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj);

                MyMacroTable[0 + tempsc].description = "";
                MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].description = "";
            }

            hidcodespress.Clear();
            hidcodesrelease.Clear();
            presscnt = 0;
            releasecnt = 0;
            // The recorded press and release codes, their counts and both keystroke lists are
            // cleared together.
            keystrokes[0].Items.Clear();
            keystrokes[1].Items.Clear();

            LblTest.Text = "";

            changeit = true;
            richTextBox1.Text = "";
            if (richTextBox1.Visible != false)
                richTextBox1.Focus();
            richTextBox2.Text = "";


            selectedline = 0;
            selectedlistbox = 0;

            if (ChkSeparation.Checked != false)
            {
                if (RdRelease.Checked != false)
                    RdRelease.Checked = false;
            }

            if (TxtCustom.Visible != false)
                TxtCustom.Text = "";
            // rs232btext1 is true only while the two RS232 text boxes are emptied, and false again
            // straight afterwards.
            rs232btext1 = true;
            txtRS232bPress.Text = "";
            txtRS232bRelease.Text = "";
            rs232btext1 = false;
            CheckCurrentMacros();
            ShowMacro();
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);
            LblAdvanced.Visible = false;
            rdLCDPress.Checked = true;
            cleared = false;

            // The file is marked as changed only when the macro text really differs and a file is
            // open, so clearing an empty entry leaves the title alone.
            if (SaveMacroData.macroj != MyMacroTable[currentsc].macroj)
            {
                if (selectedfile != "")
                {
                    Text = title + " - " + System.IO.Path.GetFileName(selectedfile) + "*";
                    changes = true;
                }
            }

            selectedline = -1;

            tabKeys.Focus();
        }

        /// <summary>
        /// Rebuilds a macro so that it holds only an FC 04 A0 or FC 06 A0 segment, written twice
        /// and led by its length twice, and returns an empty string otherwise. Each byte takes
        /// three characters, so the segment must begin at the third or fourth byte, or at the fifth
        /// or sixth when the text starts with FF.
        /// </summary>
        private string RemoveMacro(string thismacro)
        {
            bool found = false;
            string ss = thismacro.ToUpper().Trim();
            int i = ss.IndexOf("FC 04 A0");
            if (i == -1)
                i = ss.IndexOf("FC 06 A0");
            if (i != -1)
            {
                if (ss.Substring(0, 2) != "FF")
                {
                    if (i == 6)
                        found = true;
                    else if (i == 9)
                        found = true;
                }
                else if (i == 12)
                    found = true;
                else if (i == 15)
                    found = true;
            }


            if (i != -1 && found != false)
            {
                // The byte after FC gives the segment length less 2. For example, FC 04 A0 gives a
                // length of 6, so 17 characters are copied and the result starts with 06 06, then
                // the six bytes, then the same six bytes again.
                int j = HexToBin(ss.Substring(i + 3, 2)) + 2;
                ss = BinToHex((byte)j) + " " + BinToHex((byte)j) + " " + ss.Substring(i, (j * 3) - 1) + " " + ss.Substring(i, (j * 3) - 1);
                ss = ss.Trim();
            }
            else
                ss = "";

            // A result of 00 00 is also turned into an empty string.
            if (ss == "00 00")
                ss = "";
            return ss;
        }

        /// <summary>
        /// Ends recording first if it is running, unhooking and dropping the keyboard hook and
        /// turning the menu back on, then deselects the entry while keeping the edits.
        /// </summary>
        private void BtnOK_Click(object sender, EventArgs e)
        {
            if (BtnStart.Text == "Stop Recording")
            {
                BtnStart.Text = "Start Recording";
                if (gkh != null)
                {
                    gkh.unhook();
                    gkh = null;
                    GC.Collect();
                }
                menuStrip1.Enabled = true;
            }
            Deselect();
        }

        /// <summary>
        /// Stops a running recording through the start button's handler, then copies the fields
        /// saved in SaveMacroData back into the selected entry.
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            if (BtnStart.Text == "Stop Recording") BtnStart_Click(this, null);

            MyMacroTable[currentsc].macrotype = SaveMacroData.macrotype;
            MyMacroTable[currentsc].macroj = SaveMacroData.macroj;
            MyMacroTable[currentsc].modifierstate = SaveMacroData.modifierstate;
            MyMacroTable[currentsc].written = SaveMacroData.written;
            MyMacroTable[currentsc].description = SaveMacroData.description;
            MyMacroTable[currentsc].LCDline1press = SaveMacroData.LCDline1press;
            MyMacroTable[currentsc].LCDline1release = SaveMacroData.LCDline1release;
            MyMacroTable[currentsc].LCDline2press = SaveMacroData.LCDline2press;
            MyMacroTable[currentsc].LCDline2release = SaveMacroData.LCDline2release;
            MyMacroTable[currentsc].LCDSpecialFunction = SaveMacroData.LCDSpecialFunction;
            ShowMacro();
            Deselect();
        }
    }
}
