/*
 * Turns stored macro strings, which are two-digit hex bytes each followed by a space, into the
 * RS232 text fields. It also lists the attached PIEHid32Net devices and paints per-key overlays on
 * the keyboard picture. Enumerate opens each usable device, asks GetUnitID for its unit id, and
 * fills the device combo and form2's list; when nothing is listed it clears macro state through
 * ClearMacrosDevice or ClearAllMacros and may switch to offline KVM mode. ShowTarget and
 * ShowIconsSingle draw on a copy of pictureBox1's image and swap it in, and GetBackgroundSection
 * supplies the background pixels that restore a key. Everything is shared through form fields:
 * devices, devtype, selecteddevice, workingoffline, MyCoordsTable (key rectangles with normal
 * x2/y2 and possibly expanded x2p/y2p) and MyMacroTable (macroj, compared against written to flag
 * unwritten changes).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using PIEHid32Net;
using System.IO;


namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Splits a macro into its press and release codes and shows them in the two RS232 text
        /// boxes as ASCII text, comma-separated hex or comma-separated decimal, following the radio
        /// buttons. Each byte takes 3 characters, so makecount bytes take 3 * makecount characters.
        /// The release part is simply everything after the press bytes.
        /// </summary>
        private void ParseRS232b(string thismacro)
        {
            int makecount = GetMakeCount(thismacro);
            int breakcount = GetBreakCount(thismacro);
            string pressstring = "";
            string releasestring = "";

            //Check if longmacro
            string trimmedstring = thismacro.Trim() + " ";
            // The header is four bytes (12 characters) when makecount exceeds 254 and two bytes (6
            // characters) otherwise, so a count of 255 or more switches the layout.
            if (makecount > 254)
            {
                trimmedstring = trimmedstring.Remove(0, 12);
            }
            else
            {
                trimmedstring = trimmedstring.Remove(0, 6);
            }

            // Example: after the header, "41 42 43 " with makecount 2 gives a press part of "41
            // 42" and a release part of "43".
            pressstring = trimmedstring.Substring(0, 3 * makecount).Trim().ToUpper();
            releasestring = trimmedstring.Remove(0, 3 * makecount).Trim().ToUpper();
            List<string> makecodes = new List<string>();
            List<string> breakcodes = new List<string>();
            if (pressstring != "")
            {
                // Each pass takes one 2-character code and trims the separating space. FC starts a
                // 4-byte block that is skipped whole and adds no code. Tracing "41 42": "41" is
                // added, " 42" trims to "42", "42" is added, and the string is empty.
                while (pressstring.Length > 0)
                {
                    if (pressstring.Substring(0, 2) == "FC") //code page change
                    {
                        // The string is not trimmed here. The next byte still starts at position 0
                        // because the removed block ends with its space; a block that ends the
                        // part has lost that space to the trim, so only what is left is removed.
                        pressstring = pressstring.Remove(0, Math.Min(12, pressstring.Length));
                    }
                    else
                    {
                        makecodes.Add(pressstring.Substring(0, 2));
                        pressstring = pressstring.Remove(0, 2).Trim();
                    }
                }
            }
            if (releasestring != "")
            {
                // Same walk as for the press part, filling breakcodes.
                while (releasestring.Length > 0)
                {
                    if (releasestring.Substring(0, 2) == "FC") //code page change
                    {
                        releasestring = releasestring.Remove(0, Math.Min(12, releasestring.Length));
                    }
                    else
                    {
                        breakcodes.Add(releasestring.Substring(0, 2));
                        releasestring = releasestring.Remove(0, 2).Trim();
                    }
                }
            }
            string macrostring = "";
            // Example for codes 41 and 42: ASCII shows "AB", hex shows "41, 42" and decimal shows
            // "65, 66".
            if (rbAscii.Checked)
            {
                byte[] mcodes = new byte[makecodes.Count];
                for (int x = 0; x < makecodes.Count; x++)
                {						
                    mcodes[x] = HexToBin(makecodes[x]);
                }
                // rs232btext1 is true only while Text is being set. Setting Text raises
                // TextChanged synchronously, so a handler reading the flag can tell the change
                // came from here and not from typing.
                rs232btext1 = true;
                txtRS232bPress.Text = Encoding.ASCII.GetString(mcodes);
                rs232btext1 = false;


                byte[] bcodes = new byte[breakcodes.Count];
                for (int x = 0; x < breakcodes.Count; x++)
                {						
                    bcodes[x] = HexToBin(breakcodes[x]);
                }
                rs232btext1 = true;
                txtRS232bRelease.Text = Encoding.ASCII.GetString(bcodes);
                rs232btext1 = false;
            } 
            else if (rbHex.Checked)
            {
                // ", " is added after every code except the last, so a single code shows no comma
                // and an empty list leaves the box empty.
                for (int x = 0; x < makecodes.Count; x++)
                {
                    if (x != makecodes.Count - 1)
                    {
                        macrostring = macrostring + makecodes[x] + ", ";
                    }
                    else
                    {
                        macrostring = macrostring + makecodes[x];
                    }
                }
                rs232btext1 = true;
                txtRS232bPress.Text = macrostring;
                rs232btext1 = false;
                macrostring = "";
                for (int x = 0; x < breakcodes.Count; x++)
                {
                    if (x != breakcodes.Count - 1)
                    {
                        macrostring = macrostring + breakcodes[x] + ", ";
                    }
                    else
                    {
                        macrostring = macrostring + breakcodes[x];
                    }
                }
                rs232btext1 = true;
                txtRS232bRelease.Text = macrostring;
                rs232btext1 = false;
            }
            else 
            {
                // Decimal display: each hex code goes through HexToBin and is printed in base 10,
                // joined as in the hex case.
                for (int x = 0; x < makecodes.Count; x++)
                {
                    if (x != makecodes.Count - 1)
                    {
                        macrostring = macrostring + Convert.ToString(HexToBin(makecodes[x])) + ", ";
                    }
                    else
                    {
                        macrostring = macrostring + Convert.ToString(HexToBin(makecodes[x]));
                    }
                }
                rs232btext1 = true;
                txtRS232bPress.Text = macrostring;
                rs232btext1 = false;
                macrostring = "";
                for (int x = 0; x < breakcodes.Count; x++)
                {
                    if (x != breakcodes.Count - 1)
                    {
                        macrostring = macrostring + Convert.ToString(HexToBin(breakcodes[x])) + ", ";
                    }
                    else
                    {
                        macrostring = macrostring + Convert.ToString(HexToBin(breakcodes[x]));
                    }
                }

                rs232btext1 = true;
                txtRS232bRelease.Text = macrostring;
                rs232btext1 = false;
            }
        }


        /// <summary>
        /// Shows the text carried by a macro's press or release part in txtRS232Ascii, choosing the
        /// part with RBRS232Press, and sets ChkNLCR to whether that part ends in the bytes 0A 0D.
        /// Text is found only when D1 sits in its expected slot. Otherwise, or when the chosen part
        /// has no bytes, the box is cleared.
        /// </summary>
        private void ParseRS232(string thismacro)
        {
            int makecount = GetMakeCount(thismacro);
            int breakcount = GetBreakCount(thismacro);

            string rs232string = "";
            if (RBRS232Press.Checked)
            {
                if (makecount == 0)
                {
                    rs232string = "";
                }
                else
                {
                    string pressmacro = GetPressMacro(makecount, breakcount, thismacro);
                    // The box is checked only when "0A 0D" is the last five characters of the
                    // part; the pair elsewhere, or absent, unchecks it. rs232lfcr is set only when
                    // this flips the checkbox and is never cleared here.
                    if (pressmacro.IndexOf("0A 0D") != -1)
                    {
                        if (pressmacro.Substring(pressmacro.Length - 5, 5) == "0A 0D")
                        {
                            if (ChkNLCR.Checked == false)
                            {
                                rs232lfcr = true;
                            }
                            ChkNLCR.Checked = true;
                        }
                        else
                        {
                            if (ChkNLCR.Checked == true)
                            {
                                rs232lfcr = true;
                            }
                            ChkNLCR.Checked = false;
                        }
                    }
                    else
                    {
                        if (ChkNLCR.Checked == true)
                        {
                            rs232lfcr = true;
                        }
                        ChkNLCR.Checked = false;
                    }
                    // In the whole macro, the fifth byte (characters 12–13) must be D1, the sixth
                    // (15–16) gives the character count, and the characters start at the seventh
                    // (18), 3 characters apart. Example: count 02 followed by "48 49" gives "HI".
                    if (thismacro.Substring(12, 2).ToUpper() == "D1")
                    {
                        int strlength = HexToBin(thismacro.Substring(15, 2));
                        rs232string = "";
                        for (int x = 0; x < strlength; x++)
                        {
                            char mychar = Convert.ToChar(HexToBin(thismacro.Substring((18 + (x * 3)), 2)));
                            string mystr = mychar.ToString();
                            rs232string = rs232string + mystr;
                        }
                    }
                }
            }
            else
            {
               
                if (breakcount == 0)
                {
                    rs232string = "";
                }
                else
                {
                    string releasemacro = GetReleaseMacro(breakcount, thismacro);
                    if (releasemacro.IndexOf("0A 0D") != -1)
                    {
                        if (releasemacro.Substring(releasemacro.Length - 5, 5) == "0A 0D")
                        {
                            if (ChkNLCR.Checked == false)
                            {
                                rs232lfcr = true;
                            }
                            ChkNLCR.Checked = true;
                        }
                        else
                        {
                            if (ChkNLCR.Checked == true)
                            {
                                rs232lfcr = true;
                            }
                            ChkNLCR.Checked = false;
                        }

                    }
                    else
                    {
                        if (ChkNLCR.Checked == true)
                        {
                            rs232lfcr = true;
                        }
                        ChkNLCR.Checked = false;
                    }
                    // Within the release part, D1 is the third byte (6), the count the fourth (9),
                    // and the characters start at 12, two bytes earlier than the press layout
                    // measured in the whole macro.
                    string releasemacro2 = GetReleaseMacro(breakcount, thismacro);
                    if (releasemacro2.Substring(6, 2).ToUpper() == "D1")
                    {

                        int strlength = HexToBin(releasemacro2.Substring(9, 2));
                        rs232string = "";
                        for (int x = 0; x < strlength; x++)
                        {
                            char mychar = Convert.ToChar(HexToBin(releasemacro2.Substring((12 + (x * 3)), 2)));
                            string mystr = mychar.ToString();
                            rs232string = rs232string + mystr;
                        }
                    }
                }
            }
            rs232text1 = true;
            txtRS232Ascii.Text = rs232string;
            rs232text1 = false;  // also when the text was already that
        }


        /// <summary>
        /// Draws the target marker over key cid on a copy of the keyboard picture and swaps the
        /// copy in; -1 means no key and draws nothing. The marker keeps the key's normal size (x2 -
        /// x1 by y2 - y1) and is centred in the expanded area when x2p or y2p differs from x2 or
        /// y2. lasttargetdrawncid records the key last marked.
        /// </summary>
        private void ShowTarget(int cid)
        {
            if (cid == -1)
            {
                return;
            }

            // new Bitmap(Image) gives an independent copy to draw on, so the displayed image is
            // replaced only once drawing is finished.
            Bitmap bmp1 = new Bitmap(pictureBox1.Image);
            Graphics target = Graphics.FromImage(bmp1);
            Image keyimage = pictureBoxTarget.Image;

            int x1 = Convert.ToInt32(MyCoordsTable[devtype].x1[cid]);
            int y1 = Convert.ToInt32(MyCoordsTable[devtype].y1[cid]);
            int x2 = Convert.ToInt32(MyCoordsTable[devtype].x2[cid]);
            int y2 = Convert.ToInt32(MyCoordsTable[devtype].y2[cid]);
            int x2p = Convert.ToInt32(MyCoordsTable[devtype].x2p[cid]);
            int y2p = Convert.ToInt32(MyCoordsTable[devtype].y2p[cid]);

            int newx = x1;
            // The offset reduces to (x2p - x2) / 2. Example: x1 = 100, x2 = 150, x2p = 210 gives
            // newx = 100 + (110 - 50) / 2 = 130, so the 50-wide marker spans 130–180 inside
            // 100–210. A dimension that is not expanded gets an offset of 0.
            if (x2 != x2p || y2 != y2p)
            {
                newx = x1 + (x2p - x1 - (x2 - x1)) / 2;
            }
            int newy = y1;
            if (x2 != x2p || y2 != y2p)
            {
                newy = y1 + (y2p - y1 - (y2 - y1)) / 2;
            }

            target.DrawImage(keyimage, newx, newy, x2 - x1, y2 - y1);
            target.Dispose();

            // The old image is disposed only after the new one is assigned, so the control never
            // holds a disposed image.
            Image oldimage = pictureBox1.Image;
            pictureBox1.Image = bmp1;
            oldimage.Dispose();
            lasttargetdrawncid = cid;
        }

        /// <summary>
        /// Asks device hnd for its unit id and returns it. It returns -1 when the device's input
        /// report is shorter than 10 bytes or the device answers 0xFF, and 0 without any exchange
        /// when output reports are 9 bytes long. The query is an output report with byte 1 set to
        /// 0xD6; the answer is the first input report whose byte 2 echoes 0xD6, and its byte 1 is
        /// the id.
        /// </summary>
        int GetUnitID(int hnd)
        {

            if (devices[hnd].ReadLength < 10) //This is a pre-1487 product
            {
                return -1;
            }
            if (devices[hnd].WriteLength == 9) //virtual device
            {
                return 0;
            }
            int retval = -1;
            bool savedcallnever = devices[hnd].callNever;
            // callNever is forced on during the exchange so the reply is read here by the blocking
            // read rather than passed to the data callback. The saved value is restored on both
            // return paths.
            devices[hnd].callNever = true;
            byte[] TempBuffer = null;
            // The output buffer is WriteLength bytes, all zero apart from the command byte.
            TempBuffer = new byte[devices[hnd].WriteLength];
            for (int i = 0; i < devices[hnd].WriteLength; i++)
            {
                TempBuffer[i] = 0x00;
            }

            TempBuffer[0] = 0;
            TempBuffer[1] = 0xD6;
            int data;
            data = 404;
            // WriteData is retried for as long as it returns 404.
            while (data == 404)
            {
                data = devices[hnd].WriteData(TempBuffer);
            }
            byte[] buffer = null;
            int trycount = 0;
            buffer = new byte[80];
            buffer[1] = 0x00;
            int ret1 = devices[hnd].BlockingReadData(ref buffer, 100);
            // Reading continues while reports arrive that are not the 0xD6 answer, or while a read
            // returns 304. A 304 adds 100 to trycount and any other report adds 1, so the loop
            // stops once trycount passes 1000: after 11 timed-out reads of 100 each, or about a
            // thousand other reports.
            while ((ret1 == 0 && buffer[2] != 0xD6) || ret1 == 304)
            {
                if (ret1 == 304)
                {
                    trycount = trycount + 99;
                }
                trycount++;
                if (trycount > 1000)
                {
                    break;
                }									
                ret1 = devices[hnd].BlockingReadData(ref buffer, 100);

            }

            // 0xFF in byte 1 is mapped to -1, the same value returned for devices that cannot be
            // asked.
            retval = buffer[1];
            if (retval == 0x0ff)
            {
                devices[hnd].callNever = savedcallnever;
                return -1;
            }

            devices[hnd].callNever = savedcallnever;			

            return retval;
        }






        /// <summary>
        /// Closes the devices from an earlier pass, enumerates again, and lists each usable device
        /// in CboDevices2 and form2's list as "description | unit id". cbotodevice and cbotopid map
        /// a list position to its index in devices and to its product id. One entry is selected
        /// directly; with several, form2 is shown modally and its choice is applied. When nothing
        /// is listed, the device menus are disabled and macro state is cleared.
        /// </summary>
        public void Enumerate()
        {		
            if (devices != null)
            {
                for (int i = 0; i < devices.Count(); i++)
                {
                    devices[i].CloseInterface();
                }
            }
            CboDevices2.Items.Clear();
            // Both maps are rebuilt with 128 slots and filled only up to displayindex, so the
            // slots past the listed count hold 0.
            cbotodevice = new int[128]; //maximum number of devices
            cbotopid = new int[128];
            readDeviceToolStripMenuItem.Enabled = true;
            writeDeviceToolStripMenuItem.Enabled = true;
            readtoolStripButton.Enabled = true;
            FlashtoolStripMenuItem.Enabled = true;
            fillAllKeysToolStripMenuItem.Enabled = true;
            convertToolStripMenuItem.Enabled = true;
            selecteddevice = -1;

            program.form2.listBox1.Items.Clear();

            EnumerationSuccess = false;
            int kvmhid = -1; //pre-set to not found

            // devices is replaced here, so indices from an earlier pass no longer apply;
            // selecteddevice was reset to -1 above.
            devices = PIEDevice.EnumeratePIE();
            if (devices.Length == 0) //we did not find anything
            {
                SetToolStrip("No Device Found");
            }
            else
            {
                
                
                int displayindex = 0; //start at 0 and increment for each device that is added to the list box
				
                for (int i = 0; i < devices.Length; i++)
                {
                    PIEDevice dev = devices[i];
                    int hidusagepage = dev.HidUsagePage;
                    // Only interfaces on HID usage page 0x0C with output reports are considered.
                    // kvmhid records the last such index whether or not it gets listed.
                    if (hidusagepage == 0x0C && dev.WriteLength != 0)
                    {
                        // ReadXMLFile receives the next list position and the device index. The
                        // device is opened and listed only when it returns that same position,
                        // which then indexes MyCoordsTable.
                        int deviceindex = ReadXMLFile(dev.Pid, displayindex, i);
                        if (deviceindex == displayindex)
                        {
                            devices[i].SetupInterface();
                            devices[i].suppressDuplicateReports = false;
                            devices[i].SetErrorCallback(this);
						
                            // GetUnitID runs after SetupInterface and the error callback are in
                            // place.
                            int unitid = GetUnitID(i);
                            if (unitid != -1)
                            {
                                string devicename = MyCoordsTable[deviceindex].description + " | " + unitid.ToString();
                                MyCoordsTable[deviceindex].unitid = unitid;

                                CboDevices2.Items.Add(devicename);
                                program.form2.listBox1.Items.Add(devicename);                       
                                cbotodevice[displayindex] = i;
                                cbotopid[displayindex] = dev.Pid;
                                displayindex++;
                            }
                            else
                            {
                                // A device whose unit id is -1 is still listed, as "... | -1", but
                                // only when more than one device was enumerated. As the sole
                                // device it is opened but not listed.
                                if (devices.Length > 1)
                                {
                                    string devicename = MyCoordsTable[deviceindex].description + " | " + unitid.ToString();
                                    MyCoordsTable[deviceindex].unitid = unitid;
                                    CboDevices2.Items.Add(devicename);
                                    program.form2.listBox1.Items.Add(devicename);
                                    cbotodevice[displayindex] = i;
                                    cbotopid[displayindex] = dev.Pid;
                                    displayindex++;
                                }
                            }
                        }
                        kvmhid = i;
                    }
                }
            }
            firsttime = true;




            // The branches below depend on what was listed, not on what was enumerated: devices
            // that were found but not listed also take the no-device branch.
            enumeratedevcount = CboDevices2.Items.Count;
            if (CboDevices2.Items.Count > 0)
            {
                if (CboDevices2.Items.Count == 1)
                {
                    // Setting SelectedIndex raises the combo's SelectedIndexChanged event, the
                    // combo selection path referred to below.
                    CboDevices2.SelectedIndex = 0;
                }
                else if (CboDevices2.Items.Count > 1)
                {
                    // The loop above already added the same names; the list is cleared and
                    // refilled from the combo so both show the same entries in the same order.
                    program.form2.listBox1.Items.Clear(); //clear any existing items
                    for (int w = 0; w < CboDevices2.Items.Count; w++)
                    {
                        program.form2.listBox1.Items.Add(CboDevices2.Items[w].ToString()); //update with new devices
                    }
                    program.form2.listBox1.SelectedIndex = 0;
                    form2selection = -1;
                    // ShowDialog blocks until form2 closes. form2selection stays -1 unless it is
                    // set during the dialog, in which case the combo follows it.
                    program.form2.ShowDialog();
                    if (form2selection != -1)
                    {
                        program.form1.CboDevices2.SelectedIndex = form2selection;
                    }

                }
                EnumerationSuccess = true;
                if (program.form3.Visible == true)
                {
                    // selecteddevice was reset to -1 above and is set again only through the combo
                    // selection, so it is -1 when nothing was selected.
                    if (selecteddevice != -1 && devices[selecteddevice].Pid == 1492)
                    {
                        FillEndpointListbox();
                    }
                }
            }
            else //no devices
            {
                readDeviceToolStripMenuItem.Enabled = false;
                writeDeviceToolStripMenuItem.Enabled = false;
                saveToolStripMenuItem.Enabled = false;
                savetoolStripButton.Enabled = false;
                readtoolStripButton.Enabled = false;
                FlashtoolStripMenuItem.Enabled = false;
                fillAllKeysToolStripMenuItem.Enabled = false;
                convertToolStripMenuItem.Enabled = false;

                // With a layout loaded (devtype not -1), only the written state of the macros is
                // cleared and work continues offline.
                if (devtype != -1)
                { 
                    ClearMacrosDevice();
                    workingoffline = true;
                }
                else
                {
                    ClearAllMacros();
	
                }

                kvmdevice = false;
                // KVM mode loads the layout for the device's product id with list position 63 and
                // device index -1. The label is then read from MyCoordsTable[devtype] right after
                // ReadXMLFile.
                if (kvmhid == -1 && devices.Length == 1) //Only one device plugged in that does not have an input profile -aka not a useful profile
                {
                        if (devices[0].HidUsage == 6 || devices[0].HidUsage == 2)
                        {
                            convertToolStripMenuItem.Enabled = true;
                            workingoffline = true;
                            ReadXMLFile(devices[0].Pid, 63, -1);
                            toolStripLabel1.Text = "Device: " + MyCoordsTable[devtype].description + " (KVM mode)";
                            SetToolStrip("Working offline");
                            kvmdevice = true;
                        }
                }
                else if (kvmhid == -1 && devices.Length == 2 && devices[0].Pid == 1495) { //6.6+ PS2 will have 2 devices plugged in regardless
                    convertToolStripMenuItem.Enabled = true;
                    workingoffline = true;
                    ReadXMLFile(devices[0].Pid, 63, -1);
                    toolStripLabel1.Text = "Device: " + MyCoordsTable[devtype].description + " (KVM mode)";
                    SetToolStrip("Working offline");
                    kvmdevice = true;
                }
            }
        }

        /// <summary>
        /// Forgets what each of the MAX_SC macro slots records as written, keeping the edited
        /// macros. It then repaints the icons and, when a key is selected, its target marker and
        /// macro view. It does nothing while no layout is loaded.
        /// </summary>
        void ClearMacrosDevice()
        {
            if (devtype == -1)
            {
                return;
            }
            for (int i = 0; i < MAX_SC; i++)
            {				
                MyMacroTable[i].written = "";
            }
            ShowIcons();
            if (currentcid != -1)
            {
                ShowTarget(currentcid);
                ShowMacro();
            }
        }

        /// <summary>
        /// Resets every macro slot to empty, with type and LCD special function set to -1, and
        /// shrinks any expanded key back to its normal size. It then repaints as ClearMacrosDevice
        /// does. The written field is left as it was.
        /// </summary>
        void ClearAllMacros()
        {
            if (devtype == -1)
            {
                return;
            }
            for (int i = 0; i < MAX_SC; i++)
            {
                MyMacroTable[i].description = "";
                MyMacroTable[i].macroj = "";
                MyMacroTable[i].macrotype = -1;
                MyMacroTable[i].LCDline1press = "";
                MyMacroTable[i].LCDline1release = "";
                MyMacroTable[i].LCDline2press = "";
                MyMacroTable[i].LCDline2release = "";
                MyMacroTable[i].LCDSpecialFunction = -1;
				
                // sctocid maps a slot to a key number. Only numbers above 0 are reset, so slots
                // mapped to 0 or to a negative value are skipped.
                int sccid = MyCoordsTable[devtype].sctocid[i]; //get keynumber from the scan code table
                if (sccid > 0)                                 //if key number above 0, set it to normal size incase it was expanded
                {
                    MyCoordsTable[devtype].x2p[sccid] = MyCoordsTable[devtype].x2[sccid];
                    MyCoordsTable[devtype].y2p[sccid] = MyCoordsTable[devtype].y2[sccid];
                }

            }
            ShowIcons();
            if (currentcid != -1)
            {
                ShowTarget(currentcid);
                ShowMacro();
            }
        }

        /// <summary>
        /// Returns the part of the device's background picture covering x1,y1 to x2,y2. It returns
        /// null when there is no selected device and no offline layout, or when no background file
        /// exists. The product id comes from the selected device, else from offlinepid.
        /// background.png in the Images folder beside the device's config file is preferred over
        /// background.jpg. The caller owns the returned image and disposes it.
        /// </summary>
        private Image GetBackgroundSection(int x1, int y1, int x2, int y2)
        {
            Image keypressimage = null;
            int devtypetemp = 0;
            if (selecteddevice != -1) //device plugged in
            {
                devtypetemp = devices[selecteddevice].Pid;
            }
            else if (workingoffline == true) //offline
            {
                devtypetemp = offlinepid;
            }
            else //no devices and not working offline (never opened file)
            {
                return keypressimage;
            }	
            
            string image_path = Path.Combine(Path.GetDirectoryName(GetConfigPathFromDevFolder(devtypetemp)), "Images", "background.png");
            if (!File.Exists(image_path))
            {
                image_path = Path.Combine(Path.GetDirectoryName(GetConfigPathFromDevFolder(devtypetemp)), "Images", "background.jpg");
            }
            if (File.Exists(image_path))
            {
                keypressimage = Image.FromFile(image_path);
            }
            if (keypressimage == null)
            {
                return keypressimage;
            }

            // Image.FromFile keeps the file open until the image is disposed, so the picture is
            // copied into a Bitmap and the loaded image is released at once.
            Bitmap originalImage = new Bitmap(keypressimage);
            keypressimage.Dispose();
            // The crop size is x2 - x1 by y2 - y1. Example: 10,20,60,70 gives a 50 by 50 section
            // starting at 10,20.
            Rectangle cropRect = new Rectangle(x1, y1, x2 - x1, y2 - y1);
            keypressimage = originalImage.Clone(cropRect, originalImage.PixelFormat);
            originalImage.Dispose();
            return keypressimage;
        }

        /// <summary>
        /// Repaints the overlays of two keys, oldcid then newcid, on a copy of the keyboard picture
        /// and updates the status text. For each key it restores the background or, for an animated
        /// key, draws the expanded image. It then blacks out a toggled-off key and draws a gray
        /// check when the key is empty on this layer but used on the other, or a blue check when it
        /// has a macro. Online, it adds a black or red H for matching or differing written and
        /// edited macros.
        /// </summary>
        public void ShowIconsSingle(int newcid, int oldcid)
        {			
            if (devtype == -1)
            {
                return;
            }
            if (pictureBox1.Image == null)
            {
                return;
            }
            Bitmap bmp1 = new Bitmap(pictureBox1.Image);
            Graphics target = Graphics.FromImage(bmp1);
            mismatch = UnwrittenMacros(); //Keys not drawn here count too
            int layersplit = CboLayer.SelectedIndex;
            // When both ids are equal only one pass runs, on oldcid. A -1 for either id is
            // replaced by key 1 before drawing.
            int loopcount = 2;

            if (newcid == oldcid) //if in key jitter
            {
                loopcount = 1;
            }

            if (oldcid == -1)
            {
                oldcid = 1;
            }
            if (newcid == -1)
            {
                newcid = 1;
            }

            for (int x = 0; x < loopcount; x++) //loop at most 2 times - old and new cid - this is to handle X4's expanding keys
            {
                int thiscid = oldcid; //first loop aka x=0 will remove expanded keys
                if (x == 1) //second loop aka second cid being processed, so will expand any keys
                {
                    thiscid = newcid;
                }

                // keynum is the macro slot for this key on the shown layer: layer index times
                // layer2offset plus the key's scan code. Example: layer 1, layer2offset 80 and sc
                // 5 give 85. Keys whose scan code is -1 are skipped.
                int keynum = (layersplit * MyCoordsTable[devtype].layer2offset) + MyCoordsTable[devtype].sc[thiscid];

                if (MyCoordsTable[devtype].sc[thiscid] != -1)
                {
                    bool animated = false;
                    //check if animated first
                    string uppermacro = MyMacroTable[keynum].macroj.ToUpper();
                    // An animated key has "FC 04 A0" (or, only when that is absent, "FC 06 A0")
                    // right after the macro's leading bytes. It must sit at character 6 or 9
                    // (third or fourth byte), or at 12 or 15 when the macro starts with FF. Found
                    // anywhere else, it does not count.
                    int removeindex = uppermacro.IndexOf("FC 04 A0");
                    if (removeindex != -1) //animated image
                    {
                        if (uppermacro.Substring(0, 2) != "FF")
                        {
                            if (removeindex == 6)
                            {
                                animated = true;
                            }
                            else if (removeindex == 9)
                            {
                                animated = true;
                            }
                        }
                        else
                        {
                            if (removeindex == 12)
                            {
                                animated = true;
                            }
                            else if (removeindex == 15)
                            {
                                animated = true;
                            }
                        }
                    }
                    else
                    {
                        removeindex = uppermacro.IndexOf("FC 06 A0");
                        if (removeindex != -1)
                        {
                            if (uppermacro.Substring(0, 2) != "FF")
                            {
                                if (removeindex == 6)
                                {
                                    animated = true;
                                }
                                else if (removeindex == 9)
                                {
                                    animated = true;
                                }
                            }
                            else
                            {
                                if (removeindex == 12)
                                {
                                    animated = true;
                                }
                                else if (removeindex == 15)
                                {
                                    animated = true;
                                }
                            }
                        }
                    }

                    int animatedkeynum = -1;
                    if (animated)
                    {
                        // The key number is the byte 12 characters after FC, the fifth byte of the
                        // block, offset by the current layer. Example: "02 00 FC 04 A0 03 07" on
                        // layer 0 gives 7. The expanded image is drawn only on that key itself.
                        animatedkeynum = HexToBin(uppermacro.Substring(removeindex + 12, 2));
                        animatedkeynum = (CboLayer.SelectedIndex * MyCoordsTable[devtype].layer2offset) + animatedkeynum;
                        if (keynum == animatedkeynum)
                        {
                            Image keyimage = null;
                            // The image follows which dimensions are expanded: both gives the quad
                            // image, width only the wide one, and height only the tall one. keycap
                            // 2 takes the alternate set. An unexpanded key gets none.
                            if (MyCoordsTable[devtype].x2[thiscid] != MyCoordsTable[devtype].x2p[thiscid] && MyCoordsTable[devtype].y2[thiscid] != MyCoordsTable[devtype].y2p[thiscid])
                            {
                                keyimage = pictureBoxQuad.Image;	
                                if (MyCoordsTable[devtype].keycap == 2)
                                {
                                    keyimage = pbQuadNev.Image;
                                }
                            }
                            else if (MyCoordsTable[devtype].x2[thiscid] != MyCoordsTable[devtype].x2p[thiscid] && MyCoordsTable[devtype].y2[thiscid] == MyCoordsTable[devtype].y2p[thiscid])
                            {
                                keyimage = pictureBoxWide.Image;
                                if (MyCoordsTable[devtype].keycap == 2)
                                {
                                    keyimage = pbWideNev.Image;
                                }
                            }
                            else if (MyCoordsTable[devtype].x2[thiscid] == MyCoordsTable[devtype].x2p[thiscid] && MyCoordsTable[devtype].y2[thiscid] != MyCoordsTable[devtype].y2p[thiscid])
                            {
                                keyimage = pictureBoxTall.Image;
                                if (MyCoordsTable[devtype].keycap == 2)
                                {
                                    keyimage = pbTallNev.Image;
                                }
                            }

                            if (keyimage != null)
                            {
                                int x1 = MyCoordsTable[devtype].x1[thiscid];
                                int y1 = MyCoordsTable[devtype].y1[thiscid];
                                int x2p = MyCoordsTable[devtype].x2p[thiscid];
                                int y2p = MyCoordsTable[devtype].y2p[thiscid];
                                target.DrawImage(keyimage, x1, y1, x2p - x1, y2p - y1);
                            }
                        }
                    }
                    else
                    {
                        //clear out any old expanded position
                        Image keypressimage = null;
                        // The background is cropped at the key's normal size but drawn across its
                        // expanded size, so it is stretched over the area an expanded image may
                        // have covered.
                        keypressimage = GetBackgroundSection(MyCoordsTable[devtype].x1[thiscid], MyCoordsTable[devtype].y1[thiscid]
                                                                , MyCoordsTable[devtype].x2[thiscid], MyCoordsTable[devtype].y2[thiscid]);
                        if (keypressimage != null)
                        {
                            int x1 = MyCoordsTable[devtype].x1[thiscid];
                            int y1 = MyCoordsTable[devtype].y1[thiscid];
                            int x2p = MyCoordsTable[devtype].x2p[thiscid];
                            int y2p = MyCoordsTable[devtype].y2p[thiscid];
                            target.DrawImage(keypressimage, x1, y1, x2p - x1, y2p - y1);
                            keypressimage.Dispose();
                        }
                    }



                    //check for toggling states
                    if (MyMacroTable[keynum].macroj.ToUpper() == "04 00 FC 02 AA 02") //toggling off
                    {
                        // For this exact toggle-off macro, the whole expanded key area is filled
                        // black over whatever was drawn above.
                        int x1 = MyCoordsTable[devtype].x1[thiscid];
                        int y1 = MyCoordsTable[devtype].y1[thiscid];
                        int x2p = MyCoordsTable[devtype].x2p[thiscid];
                        int y2p = MyCoordsTable[devtype].y2p[thiscid];
                        SolidBrush mybrush = new SolidBrush(Color.Black);
                        target.FillRectangle(mybrush, x1, y1, x2p - x1, y2p - y1);
                        mybrush.Dispose();
                    }

                    bool unwritten = true; //Fix to have no black keys on unwritten
                    // A key counts as written only when written is non-empty and does not begin
                    // with "00 00".
                    if (MyMacroTable[keynum].written != "" && MyMacroTable[keynum].written.Substring(0, 5) != "00 00")
                    {
                        unwritten = false;
                    }
                    bool nomacro = true;//Fix to have no blue keys on written 000000
                    string tempmacro = RemoveA0Macro(MyMacroTable[keynum].macroj, keynum);
                    // nomacro stays true when RemoveA0Macro leaves nothing or only "FB".
                    if (tempmacro != "" && tempmacro != "FB")
                    {
                        nomacro = false;
                    }
                    if ((unwritten == true) && nomacro == true)
                    {
                        if (nomacro == true) //Draw the light blue thing
                        {
                            // The other layer's slot is layer2offset plus the scan code when
                            // viewing layer 0, and the bare scan code from layer 1, so only two
                            // layers are looked at.
                            int presskeynum = MyCoordsTable[devtype].layer2offset + MyCoordsTable[devtype].sc[thiscid];//Calculate pressed key
                            if (CboLayer.SelectedIndex == 1)
                            {
                                presskeynum = 0 + MyCoordsTable[devtype].sc[thiscid];
                            }																				
                            // The gray check is drawn only when the other layer's slot holds a
                            // macro that does not start with 00 00, and this key is not
                            // currentcid.
                            if ( presskeynum != -1 && RemoveA0Macro(MyMacroTable[presskeynum].macroj, presskeynum) != "" && RemoveA0Macro(MyMacroTable[presskeynum].macroj.Substring(0, 5), presskeynum) != "00 00" && currentcid != thiscid) //if underkeymacro not empty
                            {
                                Image checkimage = pictureBoxGrayCheck.Image;
                                int x1 = Convert.ToInt32(MyCoordsTable[devtype].x1[thiscid]);
                                int y1 = Convert.ToInt32(MyCoordsTable[devtype].y1[thiscid]);
                                int x2 = Convert.ToInt32(MyCoordsTable[devtype].x2[thiscid]);
                                int y2 = Convert.ToInt32(MyCoordsTable[devtype].y2[thiscid]);
                                int x2p = Convert.ToInt32(MyCoordsTable[devtype].x2p[thiscid]);
                                int y2p = Convert.ToInt32(MyCoordsTable[devtype].y2p[thiscid]);

                                int newx = x1;
                                int newy = y1;
                                if (x2 != x2p)
                                {
                                    // Checks sit a quarter of the way into an expanded dimension;
                                    // example: x1 = 100 and x2p = 200 give newx = 125. They keep
                                    // the normal key size.
                                    newx = x1 + ((x2p - x1) / 4);
                                }
                                if (y2 != y2p)
                                {
                                    newy = y1 + ((y2p - y1) / 4);
                                }
                                // For an animated key, the check is drawn only on the key named in
                                // its block.
                                if (animated == false)
                                {
                                    target.DrawImage(checkimage, newx, newy, x2 - x1, y2 - y1);
                                }
                                else
                                {
                                    if (animatedkeynum == keynum)
                                    {
                                        target.DrawImage(checkimage, newx, newy, x2 - x1, y2 - y1);
                                    }
                                }
                            }
                        }

                        if (workingoffline == false)
                        {
                            // While online, "00 00" in either field is stored back as "", which
                            // changes MyMacroTable itself, so such macros later compare as empty.
                            if (MyMacroTable[keynum].written == "00 00")
                            {
                                MyMacroTable[keynum].written = "";
                            }
                            if (MyMacroTable[keynum].macroj == "00 00")
                            {
                                MyMacroTable[keynum].macroj = "";
                            }
                            Image blackimage;
                            // Here the comparison trims and ignores case. A matching non-empty
                            // macro gets the black H; any difference gets the red H and sets
                            // mismatch.
                            if (MyMacroTable[keynum].written.ToUpper().Trim() == MyMacroTable[keynum].macroj.ToUpper().Trim())
                            {
                                if (MyMacroTable[keynum].macroj != "" && MyMacroTable[keynum].macroj != "00 00") //if there is a macro, then draw it and don't draw red H
                                {
                                    blackimage = pictureBoxBlackH.Image;
                                    int x1 = MyCoordsTable[devtype].x1[thiscid];
                                    int y1 = MyCoordsTable[devtype].y1[thiscid];
                                    int x2p = MyCoordsTable[devtype].x2p[thiscid];
                                    float width = blackimage.Width;
                                    float height = blackimage.Height;
                                    if ((x2p - x1) > 0)
                                    {
                                        // The H is drawn at twice its image size, 5 pixels in from
                                        // the key's top-left corner, and only when the key has a
                                        // positive width.
                                        target.DrawImage(blackimage, x1 + 5, y1 + 5, width * 2, height * 2);
                                    }
                                }
                            }
                            else
                            {
                                blackimage = pictureBoxRedH.Image;
                                mismatch = true;
                                int x1 = MyCoordsTable[devtype].x1[thiscid];
                                int y1 = MyCoordsTable[devtype].y1[thiscid];
                                int x2p = MyCoordsTable[devtype].x2p[thiscid];
                                float width = blackimage.Width;
                                float height = blackimage.Height;
                                if ((x2p - x1) > 0)
                                {
                                    target.DrawImage(blackimage, x1 + 5, y1 + 5, width * 2, height * 2);
                                }
                            }
                        }
                    }
                    else
                    {
                        Image blueimage;
                        if (nomacro == false) //Draw the blue box
                        {
                            blueimage = pictureBoxBlueCheck.Image;
                            int x1 = Convert.ToInt32(MyCoordsTable[devtype].x1[thiscid]);
                            int y1 = Convert.ToInt32(MyCoordsTable[devtype].y1[thiscid]);
                            int x2 = Convert.ToInt32(MyCoordsTable[devtype].x2[thiscid]);
                            int y2 = Convert.ToInt32(MyCoordsTable[devtype].y2[thiscid]);
                            int x2p = Convert.ToInt32(MyCoordsTable[devtype].x2p[thiscid]);
                            int y2p = Convert.ToInt32(MyCoordsTable[devtype].y2p[thiscid]);

                            int newx = x1;
                            int newy = y1;
                            if (x2 != x2p)
                            {
                                newx = x1 + ((x2p - x1) / 4);
                            }
                            if (y2 != y2p)
                            {
                                newy = y1 + ((y2p - y1) / 4);
                            }
                            if (animated == false)
                            {
                                target.DrawImage(blueimage, newx, newy, x2 - x1, y2 - y1);
                            }
                            else
                            {
                                if (animatedkeynum == keynum)
                                {
                                    target.DrawImage(blueimage, newx, newy, x2 - x1, y2 - y1);
                                }
                            }
                        }
                        // This comparison ignores case but does not trim, unlike the one above, so
                        // differing surrounding spaces show a red H here.
                        if (workingoffline == false)
                        {
                            blueimage = pictureBoxBlackH.Image;
                            if (MyMacroTable[keynum].written.ToUpper() != MyMacroTable[keynum].macroj.ToUpper())
                            {
                                blueimage = pictureBoxRedH.Image;
                                mismatch = true;
                            }
                            int x1 = MyCoordsTable[devtype].x1[thiscid];
                            int y1 = MyCoordsTable[devtype].y1[thiscid];
                            int x2p = MyCoordsTable[devtype].x2p[thiscid];
                            float width = blueimage.Width;
                            float height = blueimage.Height;
                            if ((x2p - x1) > 0)
                            {
                                target.DrawImage(blueimage, x1 + 5, y1 + 5, width * 2, height * 2);
                            }
                        }
                    }
                }
            }




            // mismatch starts from UnwrittenMacros and can only be raised by this pass. The
            // "Unwritten macros" text needs a selected device; offline with a layout loaded, the
            // status label reads "Working offline".
            if (mismatch == false)
            {
                SetToolStrip("");
            }
            else if (mismatch == true && selecteddevice != -1)
            {
                SetToolStrip("Unwritten macros");
            }
            if (selecteddevice == -1 && devtype != -1)
            {
                toolStripStatusLabel1.Text = "Working offline";
            }
            // As in ShowTarget, the copy is swapped in before the old image is disposed.
            target.Dispose();
            Image oldimage = pictureBox1.Image;
            pictureBox1.Image = bmp1;
            oldimage.Dispose();
        }
    }
}
