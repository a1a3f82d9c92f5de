/*
 * Handles menu and button actions on a device reached through PIEHid32Net. These actions read the
 * device's keymap and macros into the in-memory tables, flash the device so it can be identified,
 * list and switch its endpoints, and turn backlight banks on or off. A read sends one request
 * report naming an address range and collects the replies into a flat byte image indexed by device
 * address. Each keymap entry in that image is a two-byte pointer to a macro block, and each block
 * is copied as hex text into MyMacroTable, and into MyMacroTableMIDI when that exists. All the
 * actions share the wData buffer and the selecteddevice and devtype indexes into devices and
 * MyCoordsTable. Backlight actions write to the device first, then update the per-key bank fields,
 * mark the changes and redraw.
 */
using PIEHid32Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Rebuilds MyMacroTable, and MyMacroTableMIDI if it exists, from what is stored on the
        /// selected device. The steps run in order: guards, confirm discarding unwritten work,
        /// clear the tables, request the range from keymapstart to x, gather the replies into n,
        /// follow each keymap pointer to its block, then call ClassifyMacros and refresh the view.
        /// Both a device and a device type must be selected, otherwise it only beeps.
        /// </summary>
        private void readDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selecteddevice == -1 || devtype == -1)
            {
                System.Media.SystemSounds.Beep.Play();  //produces a beep at first if no device are connected to the system
                return;
            }
            // Replies are parsed from header bytes 2 to 5 and data from byte 6 on, so a device
            // whose read reports are shorter than 10 bytes is refused with a beep.
            if (devices[selecteddevice].ReadLength < 10)
            {
                System.Media.SystemSounds.Beep.Play();
                return;
            }
            // x is the end address of the read, c the last HID result, g the count of reads, m the
            // current address or pointer, p a byte count, i a table index, n the address image and
            // a one reply report.
            int x, c, d, g, m, p, r, i, z;
            byte[] a;
            byte[] n;
            string te;

            //added for kvm code
            if (!duplicateModeToolStripMenuItem.Checked)
            {
                // Picks the prompt from the flags. mismatch alone keeps this macro text, both
                // flags give the combined text, and blchanges alone gives the backlighting text.
                // If neither flag is set but MIDI macros are pending, mismatch is forced true so
                // the macro prompt appears, and it stays true afterwards.
                string question = "There are unwritten macros, these will be lost if continue with reading.  Do you wish to continue?";
                if (mismatch && blchanges) question = "There are unwritten macros/backlighting, these will be lost if continue with reading.  Do you wish to continue?";
                else if (!mismatch && blchanges) question = "There are unwritten backlighting changes, these will be lost if continue with reading.  Do you wish to continue?";
                else if (midimacrostowrite) mismatch = true;

                // Answering No returns before anything is cleared, so the tables keep their
                // unwritten content. Answering Yes goes on and overwrites them.
                if (mismatch || blchanges)
                {
                    if (MessageBox.Show(question, title, MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return;
                    }
                }
            }

            // Added to show the Cursor as 'wait' icon 
            Cursor = Cursors.WaitCursor;

            // Every slot is emptied first, so a key with no keymap entry on the device ends up
            // empty rather than keeping old text.
            for (z = 0; z < MAX_SC; z++)
            {
                MyMacroTable[z].description = "";
                MyMacroTable[z].macroj = "";
                MyMacroTable[z].macrojraw = "";
                MyMacroTable[z].macrotype = -1;
                MyMacroTable[z].written = "";
            }

            ///zero out the macro fields - because they get initialized from lookup tables
            for (z = 0; z < MAX_CID; z++)
            {
                // sc maps a control id to its macro slot, and -1 marks an id with no key. For each
                // key the layer-1 slot is cleared, and also the macroj of its layer-2 slot at sc +
                // layer2offset.
                if (MyCoordsTable[devtype].sc[z] != -1)
                {
                    MyMacroTable[MyCoordsTable[devtype].sc[z]].macroj = "";    //get rid of description in extraction table
                    MyMacroTable[MyCoordsTable[devtype].sc[z]].macrojraw = "";    //also now used to know how many bytes to write for scripts
                    MyMacroTable[MyCoordsTable[devtype].sc[z] + MyCoordsTable[devtype].layer2offset].macroj = "";
                    MyMacroTable[MyCoordsTable[devtype].sc[z]].macrotype = -1;    //put in a safety mechanism
                    MyMacroTable[MyCoordsTable[devtype].sc[z]].written = MyMacroTable[MyCoordsTable[devtype].sc[z]].macroj;    //now all empty
                }
            };

            // The end address comes from the device table. The value 0xffff there means the size
            // is not fixed, so GetDescriptor is run and MaxAddressToRead is used instead.
            x = MyCoordsTable[devtype].sizeofeeprom;
            if (MyCoordsTable[devtype].sizeofeeprom == 0xffff)
            {
                GetDescriptor();
                x = MaxAddressToRead;
            }

            //---------------------read keymap to find out what macros are allocated for each key
            for (z = 0; z < devices[selecteddevice].WriteLength; z++)    // clear buffer
                wData[z] = 0;

            // Request layout: byte 0 is report ID 0, byte 1 is 191 (0xBF, the value replies must
            // echo in byte 2), bytes 2-3 hold the start address and bytes 4-5 the end address,
            // both low byte first. Example: keymapstart 0x0100 and x 0x0FFF give 00 BF 00 01 FF
            // 0F.
            wData[0] = 0;
            wData[1] = 191;
            wData[2] = (byte)MyCoordsTable[devtype].keymapstart;   // LSB
            wData[3] = (byte)(MyCoordsTable[devtype].keymapstart >> 8);   // MSB

            wData[4] = (byte)(x);   // LSB
            wData[5] = (byte)(x >> 8);   // MSB

            // A non-zero result is shown in the status bar. Because c is then non-zero, the read
            // loop below never runs, n stays all zero and the keymap walk finds no entries, so the
            // tables stay cleared.
            c = devices[selecteddevice].WriteData(wData);    // Send read request to keypad
            if (c != 0)
            {
                toolStripStatusLabel1.Text = "Write Fail: " + c;// WriteData failed!
            }

            // g caps the number of reads, and m tracks the end of the last accepted reply; the
            // loop stops once m reaches x. n holds 65535 bytes indexed by device address, and a
            // holds one reply of up to 80 bytes.
            g = 0;
            m = 0;
            p = 0;
            n = new byte[65535];
            a = new byte[80];
            while (c == 0 && m < x)   // more data
            {
                for (z = 0; z < devices[selecteddevice].ReadLength; z++)    // clear buffer
                    a[z] = 0;

                // Waits up to 300 for each reply. Any non-zero result ends the loop with whatever
                // has arrived so far.
                c = devices[selecteddevice].BlockingReadData(ref a, 300);   // Get reply from keypad
                g++;

                // Reports that are not replies never advance m, so this cap of 1000 reads is what
                // ends the loop if the end address is never reached.
                if (g > 1000)
                {
                    break;
                }
                // Reply layout: byte 3 is the byte count, bytes 4-5 the address (low byte first)
                // and the data starts at byte 6. Example: count 4 with address bytes 0x10, 0x02
                // stores four bytes at n[0x0210..0x0213] and leaves m at 0x0214. m is reset from
                // each reply's address rather than added to, so replies are placed by their own
                // addresses.
                if (c == 0 && a[2] == 0xbf)    // must have good read and header bytes must match
                {
                    // Figure out where data should be put by parsing out address
                    m = a[5];
                    m = (m << 8) & 0xff00;
                    m += a[4];
                    p = a[3];   // how many bytes returned

                    for (d = 0; d < p; d++)
                    {
                        n[m + d] = a[6 + d];
                    }
                    m += p;
                }
            }

            // r is the end of the keymap walk: 4 * layer2offset bytes, which is 2 * layer2offset
            // two-byte entries covering both layers. Example: layer2offset 80 gives 320 bytes.
            // Without a second layer it is 16 bytes per column; maxcols 3 gives 64 bytes, or 32
            // entries.
            r = ((4 * MyCoordsTable[devtype].layer2offset) + MyCoordsTable[devtype].keymapstart);
            if (MyCoordsTable[devtype].layer2offset == 0)
                r = ((16 * (MyCoordsTable[devtype].maxcols + 1)) + MyCoordsTable[devtype].keymapstart);

            for (z = MyCoordsTable[devtype].keymapstart; z < r; z += 2)
            {
                // Each entry is a little-endian pointer into n. The OR test skips 0x0000 and the
                // AND test skips 0xFFFF, and both values are treated as unassigned.
                byte or = (byte)(n[z] | n[z + 1]);
                byte an = (byte)(n[z] & n[z + 1]);
                if (or != 0 && an != 0xff)
                {

                    m = n[z + 1];
                    m = (m << 8) & 0xff00;
                    m += n[z];

                    // The first byte of a block decides its size. 255 marks a script whose length
                    // is (n[m+1] << 8) + n[m+2] + n[m+3] plus 4 header bytes. Example: 255, 0x01,
                    // 0x02, 0x03 gives 256 + 2 + 3 + 4 = 265 bytes. Otherwise it is a macro of
                    // n[m] + n[m+1] bytes plus 2. Example: 3 and 2 give 7 bytes.
                    if (n[m] == 255)
                    {
                        p = n[m + 1];
                        p = ((p << 8) & 0xff00);
                        p += n[m + 2] + n[m + 3] + 4; //4 is for the meta bytes that keep size of scripts
                    }
                    else
                    {
                        p = n[m] + n[m + 1] + 2;    //2 is for the meta bytes that keep size of macros
                    }

                    // The slot is the entry's position in the keymap, not a lookup through sc.
                    // Entries past layer2offset therefore land in layer-2 slots, the same ones
                    // cleared above.
                    i = (z - MyCoordsTable[devtype].keymapstart) / 2;
                    MyMacroTable[i].macroj = "";
                    MyMacroTable[i].macrojraw = "";

                    // Every byte of the block, header included, is encoded by BinToHex and
                    // followed by a space, and the trailing space is trimmed. macrojraw gets the
                    // same text, and written is set equal to it so the loaded content counts as
                    // what is on the device.
                    for (d = 0; d < p; d++)
                    {
                        te = BinToHex(n[m + d]);
                        MyMacroTable[i].macroj += te;
                        MyMacroTable[i].macroj += " ";
                    }
                    MyMacroTable[i].macroj = MyMacroTable[i].macroj.Trim();
                    MyMacroTable[i].macrojraw = MyMacroTable[i].macroj.Trim();
                    MyMacroTable[i].written = MyMacroTable[i].macroj;
                }
            }

            // The MIDI keymap is read only when its table has been allocated. It uses the same
            // request and reply protocol as above, over a separate address range, after first
            // resetting 128 entries.
            if (MyMacroTableMIDI != null)
            {
                int ecstart, ecend;
                byte[] a2;
                byte[] n2;

                for (z = 0; z < 128; z++)
                {
                    MyMacroTableMIDI[z].macroj = "";
                    MyMacroTableMIDI[z].macroindex = -1;
                    MyMacroTableMIDI[z].written = "";
                }

                //---------------------read keymap to find out what macros are allocated for each key (MIDI)
                ecstart = x + 1;
                // This range starts one past the end of the main range and runs to
                // MaxAddressToReadMIDI, so the two reads do not overlap.
                ecend = MaxAddressToReadMIDI;
                for (z = 0; z < devices[selecteddevice].WriteLength; z++)    // clear buffer
                    wData[z] = 0;

                wData[0] = 0;
                wData[1] = 191;
                wData[2] = (byte)(ecstart);   // LSB
                wData[3] = (byte)(ecstart >> 8);   // MSB
                wData[4] = (byte)(ecend);   // LSB
                wData[5] = (byte)(ecend >> 8);   // MSB

                c = devices[selecteddevice].WriteData(wData);    // Send read request to keypad
                if (c != 0)
                {
                    toolStripStatusLabel1.Text = "Write Fail: " + c;// WriteData failed!
                }

                g = 0;
                m = 0;
                p = 0;
                n2 = new byte[65535];
                a2 = new byte[80];

                // n2 is also indexed by absolute device address, so the keymap at ecstart and the
                // pointers read from it can be used directly without an offset.
                while (c == 0 && m < ecend)   // more data
                {
                    for (z = 0; z < devices[selecteddevice].ReadLength; z++)    // clear buffer
                        a2[z] = 0;

                    c = devices[selecteddevice].BlockingReadData(ref a2, 300);   // Get reply from keypad
                    g++;

                    if (g > 1000)
                    {
                        break;
                    }
                    // As in the main read, a reply counts only if byte 2 echoes the 0xBF read
                    // command; other reports, such as key presses, are ignored.
                    if (c == 0 && a2[2] == 0xbf)   // must have good read and header bytes must match
                    {
                        // Figure out where data should be put by parsing out address
                        m = a2[5];
                        m = (m << 8) & 0xff00;
                        m += a2[4];
                        p = a2[3];   // how many bytes returned

                        for (d = 0; d < p; d++)
                        {
                            n2[m + d] = a2[6 + d];
                        }
                        m += p;
                    }
                }

                // The walk length uses the same rule as the main keymap, but anchored at ecstart.
                r = ((4 * MyCoordsTable[devtype].layer2offset) + ecstart);
                if (MyCoordsTable[devtype].layer2offset == 0)
                    r = ((16 * (MyCoordsTable[devtype].maxcols + 1)) + ecstart);

                te = "";
                for (z = ecstart; z < r; z += 2)
                {
                    byte or = (byte)(n2[z] | n2[z + 1]);
                    byte an = (byte)(n2[z] & n2[z + 1]);
                    if (or != 0 && an != 0xff)
                    {

                        m = n2[z + 1];
                        m = (m << 8) & 0xff00;
                        m += n2[z];

                        if (n2[m] == 255)
                        {
                            p = n2[m + 1];
                            p = ((p << 8) & 0xff00);
                            p += n2[m + 2] + n2[m + 3] + 4; //4 is for the meta bytes that keep size of scripts
                        }
                        else
                        {
                            p = n2[m] + n2[m + 1] + 2;    //2 is for the meta bytes that keep size of macros
                        }

                        // Unlike the main table, only macroj and written are filled here.
                        // macroindex keeps the -1 it was given when the table was cleared.
                        i = (z - ecstart) / 2;
                        MyMacroTableMIDI[i].macroj = "";

                        for (d = 0; d < p; d++)
                        {
                            te = BinToHex(n2[m + d]);
                            MyMacroTableMIDI[i].macroj += te;
                            MyMacroTableMIDI[i].macroj += " ";
                        }
                        MyMacroTableMIDI[i].macroj = MyMacroTableMIDI[i].macroj.Trim();
                        MyMacroTableMIDI[i].written = MyMacroTableMIDI[i].macroj;
                    }
                }
            }

            // Classification runs only after both tables are filled. The macro and target panes
            // are redrawn only when a key is selected (currentcid is not -1).
            ClassifyMacros();

            ShowIcons();
            if (currentcid != -1) ShowMacro();
            if (currentcid != -1) ShowTarget(currentcid);

            // In normal mode the loaded file name is dropped, so the device content is no longer
            // tied to that file. Duplicate mode keeps it. Text = title then removes any file name
            // and asterisk from the caption.
            if (!duplicateModeToolStripMenuItem.Checked)
            {
                selectedfile = "";
            }
            CheckCurrentMacros();
            Text = title;

            // Added to return the Cursor to normal  
            Cursor = Cursors.Default;
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closes the main form through the shared program.form1 reference.
            program.form1.Close();
        }

        private void enumeratetoolStripMenuItem_Click(object sender, EventArgs e)
        {
            Enumerate();
        }


        //flash device to identify port
        private void FlashtoolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Identifies the selected device by flashing it. data is 2 when the menu item is
            // already checked and 1 otherwise. RGB devices are flashed by toggletimer instead of a
            // device command. Devices that only have plain backlighting get an 0xB3 report with 6
            // in byte 2 and data in byte 3. Devices with neither do nothing.
            if (selecteddevice == -1) return;
            byte data = 1;
            if (FlashtoolStripMenuItem.Checked) data = 2;
            if (MyCoordsTable[devtype].blavailablergb)
            {
                // A value of 2 starts the timer on the selected device. A value of 1 stops it, and
                // if toggleon is false the backlights are toggled once directly.
                if (data == 2)
                {
                    thishnd = selecteddevice;
                    toggletimer.Enabled = true;
                    toggleon = true;
                }
                else
                {
                    toggletimer.Enabled = false;
                    if (!toggleon)
                    {
                        thishnd = selecteddevice;
                        ToggleBacklights(selecteddevice);
                    }
                }
            }
            else if (MyCoordsTable[devtype].blavailable)
            {
                int nWrite;
                // SET WRITE DATA BUFFER TO ALL 0
                for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                {
                    wData[i] = 0;
                }

                wData[0] = 0;            // Report ID - usually set to 0, used for modes like Scan with RID
                wData[1] = 0xB3;    // Always specify TIFFM
                wData[2] = 6;    // Command
                wData[3] = data;        // Flash the select device
                // nWrite is primed with 404 so the write runs at least once. It is repeated while
                // WriteData returns 404, and any other result ends the loop without being
                // reported.
                nWrite = 404;
                while (nWrite == 404)
                {
                    nWrite = devices[selecteddevice].WriteData(wData);    //leds on LW/MXP and Xk-32 HW sit
                }

            }



        }

        /// <summary>
        /// Fills form3's list with one line per endpoint whose pid is not 65535. Each line is the
        /// pid plus " | name" for each interface set in epbyte: 0x1 keyboard, 0x2 mouse, 0x4 game
        /// controller, 0x8 multimedia, 0x10 MIDI, with the consumer flag added last. It returns
        /// with an empty list when no device type is known.
        /// </summary>
        public void FillEndpointListbox()
        {
            program.form3.listBox1.Items.Clear();
            if (devtype == -1) return;
            for (int x = 0; x < MAX_EP; x++)
            {
                if (MyCoordsTable[devtype].endpoints[x].pid != (65535))
                {
                    string epk = "";
                    string epm = "";
                    string epg = "";
                    string epmm = "";
                    string epc = "";
                    string epmidi = "";
                    string epso;

                    if (((MyCoordsTable[devtype].endpoints[x].epbyte) & 0x1) == 1)
                    {
                        string ks = "Keyboard";
                        //find name
                        for (int n = 0; n < 10; n++)
                        {
                            if (MyCoordsTable[devtype].endpoints[x].epid[n] == 1) ks = MyCoordsTable[devtype].endpoints[x].epname[n];
                        }
                        epk = " | " + ks;
                    }
                    if (((MyCoordsTable[devtype].endpoints[x].epbyte) & 0x2) == 2)
                    {
                        string ks = "Mouse";
                        for (int n = 0; n < 10; n++)
                        {
                            if (MyCoordsTable[devtype].endpoints[x].epid[n] == 3) ks = MyCoordsTable[devtype].endpoints[x].epname[n];
                        }
                        epm = " | " + ks;
                    }
                    if (((MyCoordsTable[devtype].endpoints[x].epbyte) & 0x4) == 4)
                    {
                        string ks = "Game Controller";
                        for (int n = 0; n < 10; n++)
                        {
                            if (MyCoordsTable[devtype].endpoints[x].epid[n] == 2) ks = MyCoordsTable[devtype].endpoints[x].epname[n];
                        }
                        epg = " | " + ks;
                    }
                    if (((MyCoordsTable[devtype].endpoints[x].epbyte) & 0x8) == 8)
                    {
                        string ks = "Multimedia";
                        for (int n = 0; n < 10; n++)
                        {
                            if (MyCoordsTable[devtype].endpoints[x].epid[n] == 6) ks = MyCoordsTable[devtype].endpoints[x].epname[n];
                        }
                        epmm = " | " + ks;
                    }
                    if (((MyCoordsTable[devtype].endpoints[x].epbyte) & 0x10) == 0x10)
                    {
                        string ks = "MIDI";
                        epmidi = " | " + ks;
                    }
                    if ((MyCoordsTable[devtype].endpoints[x].consumer))
                    {
                        string ks = "PI Consumer";
                        for (int n = 0; n < 10; n++)
                        {
                            if (MyCoordsTable[devtype].endpoints[x].epid[n] == 5) ks = MyCoordsTable[devtype].endpoints[x].epname[n];
                        }
                        epc = " | " + ks;
                    }

                    epso = "";
                    // The asterisk marks the active endpoint, as given by GetEndpoint or, failing
                    // that, GetEndpointKVM, so a line gets at most one mark.
                    if (GetEndpoint() == x) epso = " *";
                    if (epso == "" && GetEndpointKVM() == x) epso = " *";

                    string entry = MyCoordsTable[devtype].endpoints[x].pid.ToString() + epk + epm + epg + epmm + epc + epmidi + epso;
                    string interfaces = epk + epm + epg + epmm + epc + epmidi;
                    // Lines whose interface text is exactly keyboard, mouse, or keyboard plus
                    // mouse get " (KVM)" before the mark. Example: pid 1234 with bits 0x1 and 0x2,
                    // no renamed interfaces and active gives "1234 | Keyboard | Mouse (KVM) *".
                    // Because the built text is compared, an interface renamed through epname does
                    // not match.
                    if (interfaces == " | Keyboard" || interfaces == " | Mouse" || interfaces == " | Keyboard | Mouse") entry = MyCoordsTable[devtype].endpoints[x].pid.ToString() + epk + epm + epg + epmm + epc + epmidi + " (KVM)" + epso;
                    program.form3.listBox1.Items.Add(entry);
                }
            }
            return;

        }

        /// <summary>
        /// With a device selected, it shows the endpoint list modally and acts on destinationep
        /// after the dialog closes. The switch is sent only when the choice is not -1 and differs
        /// from the current endpoint, as an 0xCC report with the endpoint number in byte 2. With no
        /// device selected but kvmdevice set, the list is shown read-only with its exit button
        /// enabled.
        /// </summary>
        private void convertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // These are the settings for the normal case; the KVM branch below reverses both.
            program.form3.btnExitKVM.Enabled = false;
            program.form3.listBox1.Enabled = true;
            if (selecteddevice != -1)
            {
                FillEndpointListbox();
                program.form3.ShowDialog();
                if (destinationep != -1 && destinationep != GetEndpoint())
                {
                    // Without hwepselected, the buffer is cleared, the switch is sent and form4 is
                    // shown, and this form stays open.
                    if (!hwepselected)
                    {
                        for (int z = 0; z < devices[selecteddevice].WriteLength; z++)    // clear buffer
                            wData[z] = 0;


                        toolStripStatusLabel1.Text = "Changing endpoint...";
                        Refresh();

                        Cursor = Cursors.WaitCursor;

                        wData[0] = 0;   // ReportID
                        wData[1] = 0xCC;  // COMmand
                        wData[2] = (byte)destinationep;  // data
                        // The result of this write is not checked; the status text and wait cursor
                        // are set regardless.
                        devices[selecteddevice].WriteData(wData);

                        // ShowDialog throws on a form that is already visible, so form4 is shown
                        // only when it is hidden.
                        if (!program.form4.Visible) program.form4.ShowDialog();
                    }
                    else
                    {
                        // With unwritten macros the user is offered a write first. Yes hands off
                        // to writeDeviceToolStripMenuItem_Click and returns without switching. No
                        // discards them and switches.
                        if (mismatch)
                        {

                            if (MessageBox.Show("There are unwrittem macros.  Do you wish to write them?", title, MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                writeDeviceToolStripMenuItem_Click(this, null);
                                return;
                            }
                            else
                            {
                                // dontenumerate is set and endpointfrommacro reset before the
                                // switch, the same as in the path without unwritten macros below.
                                dontenumerate = true;
                                toolStripStatusLabel1.Text = "Changing endpoint...";
                                Refresh();

                                Cursor = Cursors.WaitCursor;

                                wData[0] = 0;   // ReportID
                                wData[1] = 0xCC;  // COMmand
                                wData[2] = (byte)destinationep;  // data
                                devices[selecteddevice].WriteData(wData);
                                endpointfrommacro = -1;

                                if (!program.form4.Visible) program.form4.ShowDialog();

                            }
                        }
                        else
                        {
                            dontenumerate = true;
                            toolStripStatusLabel1.Text = "Changing endpoint...";
                            Refresh();

                            Cursor = Cursors.WaitCursor;

                            wData[0] = 0;   // ReportID
                            wData[1] = 0xCC;  // COMmand
                            wData[2] = (byte)destinationep;  // data
                            devices[selecteddevice].WriteData(wData);
                            endpointfrommacro = -1;

                            if (!program.form4.Visible) program.form4.ShowDialog();

                        }

                        // On the hwepselected path, this form closes after every outcome except a
                        // Yes to writing, which has already returned.
                        this.Close();
                    }
                }

            }
            else if (kvmdevice)
            {
                program.form3.btnExitKVM.Enabled = true;
                program.form3.listBox1.Enabled = false;


                FillEndpointListbox();
                program.form3.ShowDialog();
            }


        }

        private void backlightSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Turns bank 1 off for every key. In the single-colour mode (non-RGB device or
        /// legacybluered), it sends an 0xB6 report with bank 0 in byte 2 and level 0 in byte 3. In
        /// RGB mode it sends an 0xA6 report with bank 0 and red, green and blue all 0. Either way
        /// it updates MyMacroTable, redraws and flags the backlighting change.
        /// </summary>
        private void BtnBank1Off_Click(object sender, EventArgs e)
        {
            if (devtype == -1) return;
            if (selecteddevice == -1) return;

            if (!MyCoordsTable[devtype].blavailablergb || legacybluered)
            {
                byte bytewrite = 0;
                if (selecteddevice != -1)
                {
                    int nWrite;

                    // SET WRITE DATA BUFFER TO ALL 0
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                    {
                        wData[i] = 0;
                    }

                    wData[0] = 0;            // Report ID - usually set to 0, used for modes like Scan with RID
                    wData[1] = 0xB6;    // Always specify TIFFM
                    wData[2] = 0;
                    wData[3] = bytewrite;

                    nWrite = 404;
                    while (nWrite == 404)
                    {
                        nWrite = devices[selecteddevice].WriteData(wData);    //leds on LW/MXP and Xk-32 HW sit
                    }
                }


                for (int i = 0; i < MAX_CID; i++)
                {
                    int p = MyCoordsTable[devtype].sc[i];
                    if (p != -1)
                    {
                        // Integer division maps level 0 to 0 and 255 to 1, so bank1 holds only 0
                        // or 1.
                        MyMacroTable[p].bank1 = bytewrite / 255;
                    }
                }
                // An RGB device running in legacy mode also has its bank-1 colour zeroed, so the
                // RGB view agrees with the off state.
                if (MyCoordsTable[devtype].blavailablergb)
                {
                    for (int i = 0; i < MAX_CID; i++)
                    {
                        int p = MyCoordsTable[devtype].sc[i];
                        if (p != -1)
                        {
                            //these are just for safety
                            MyMacroTable[p].bank1r = 0;
                            MyMacroTable[p].bank1g = 0;
                            MyMacroTable[p].bank1b = 0;
                        }
                    }
                    ShowBacklightsRGB();
                }
                else
                {
                    ShowBacklights();
                }
                // blchanges is the flag readDeviceToolStripMenuItem_Click checks before discarding
                // work. The caption gains "*" only when a file is loaded.
                changes = true;
                blchanges = true;
                blchangesfile = true;
                if (selectedfile != "")
                {
                    this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
            }
            else if (MyCoordsTable[devtype].blavailablergb && !legacybluered)
            {
                // The other branch's condition is the exact negation of this one, so the inner
                // check always holds when it is reached.
                if (selecteddevice != -1)
                {
                    int nWrite;

                    // SET WRITE DATA BUFFER TO ALL 0
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                    {
                        wData[i] = 0;
                    }

                    wData[0] = 0;            // Report ID - usually set to 0, used for modes like Scan with RID
                    wData[1] = 0xA6;    // Always specify IFFM
                    wData[2] = 0;
                    wData[3] = 0;
                    wData[4] = 0;
                    wData[5] = 0;

                    nWrite = 404;
                    while (nWrite == 404)
                    {
                        nWrite = devices[selecteddevice].WriteData(wData);    //leds on LW/MXP and Xk-32 HW sit
                    }
                }

                // Every mapped key's bank-1 colour is set to black to match the report just sent.
                for (int i = 0; i < MAX_CID; i++)
                {
                    int p = MyCoordsTable[devtype].sc[i];
                    if (p != -1)
                    {
                        MyMacroTable[p].bank1r = 0;
                        MyMacroTable[p].bank1g = 0;
                        MyMacroTable[p].bank1b = 0;
                    }
                }
                ShowBacklightsRGB();
                changes = true;
                blchanges = true;
                blchangesfile = true;
                if (selectedfile != "")
                {
                    this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
            }
        }

        /// <summary>
        /// Same as BtnBank1Off_Click, but byte 2 is 1 to select bank 2, and the bank2 fields are
        /// updated.
        /// </summary>
        private void BtnBank2Off_Click(object sender, EventArgs e)
        {
            if (devtype == -1) return;
            if (selecteddevice == -1) return;

            if (!MyCoordsTable[devtype].blavailablergb || legacybluered)
            {
                byte bytewrite = 0;
                if (selecteddevice != -1)
                {

                    int nWrite;

                    // SET WRITE DATA BUFFER TO ALL 0
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                    {
                        wData[i] = 0;
                    }

                    wData[0] = 0;            // Report ID - usually set to 0, used for modes like Scan with RID
                    wData[1] = 0xB6;    // Always specify TIFFM - set backlight command
                    wData[2] = 1;
                    wData[3] = bytewrite;

                    nWrite = 404;
                    while (nWrite == 404)
                    {
                        nWrite = devices[selecteddevice].WriteData(wData);    //leds on LW/MXP and Xk-32 HW sit
                    }

                }


                for (int i = 0; i < MAX_CID; i++)
                {
                    int p = MyCoordsTable[devtype].sc[i];
                    if (p != -1)
                    {
                        // With level 0, bank2 becomes 0 for every mapped key.
                        MyMacroTable[p].bank2 = bytewrite / 255;
                    }
                }
                if (MyCoordsTable[devtype].blavailablergb)
                {
                    for (int i = 0; i < MAX_CID; i++)
                    {
                        int p = MyCoordsTable[devtype].sc[i];
                        if (p != -1)
                        {
                            //these are just for safety
                            MyMacroTable[p].bank2r = 0;
                            MyMacroTable[p].bank2g = 0;
                            MyMacroTable[p].bank2b = 0;
                        }
                    }
                    ShowBacklightsRGB();
                }
                else
                {
                    ShowBacklights();
                }
                changes = true;
                blchanges = true;
                blchangesfile = true;
                if (selectedfile != "")
                {
                    this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
            }
            else if (MyCoordsTable[devtype].blavailablergb && !legacybluered)
            {
                if (selecteddevice != -1)
                {
                    int nWrite;

                    // SET WRITE DATA BUFFER TO ALL 0
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                    {
                        wData[i] = 0;
                    }

                    wData[0] = 0;            // Report ID - usually set to 0, used for modes like Scan with RID
                    wData[1] = 0xA6;    // Always specify IFFM
                    wData[2] = 1;
                    wData[3] = 0;
                    wData[4] = 0;
                    wData[5] = 0;

                    nWrite = 404;
                    while (nWrite == 404)
                    {
                        nWrite = devices[selecteddevice].WriteData(wData);    //leds on LW/MXP and Xk-32 HW sit
                    }

                }
                for (int i = 0; i < MAX_CID; i++)
                {
                    int p = MyCoordsTable[devtype].sc[i];
                    if (p != -1)
                    {
                        MyMacroTable[p].bank2r = 0;
                        MyMacroTable[p].bank2g = 0;
                        MyMacroTable[p].bank2b = 0;
                    }
                }
                ShowBacklightsRGB();
                changes = true;
                blchanges = true;
                blchangesfile = true;
                if (selectedfile != "")
                {
                    this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
            }

        }

        /// <summary>
        /// Turns bank 1 on. In the single-colour mode it sends level 255 and sets bank1 to 1. For
        /// an RGB device in legacy mode, GetRGBBacklighting runs before the RGB redraw instead of
        /// zeroing the colours. In RGB mode it sends the colour typed in txtR, txtG and txtB.
        /// </summary>
        private void BtnBank1On_Click(object sender, EventArgs e)
        {
            if (devtype == -1) return;
            if (selecteddevice == -1) return;

            if (!MyCoordsTable[devtype].blavailablergb || legacybluered)
            {
                byte bytewrite = 255;
                if (selecteddevice != -1)
                {

                    int nWrite;

                    // SET WRITE DATA BUFFER TO ALL 0
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                    {
                        wData[i] = 0;
                    }

                    wData[0] = 0;            // Report ID - usually set to 0, used for modes like Scan with RID
                    wData[1] = 0xB6;    // Always specify TIFFM
                    wData[2] = 0;
                    wData[3] = bytewrite;

                    nWrite = 404;
                    while (nWrite == 404)
                    {
                        nWrite = devices[selecteddevice].WriteData(wData);    //leds on LW/MXP and Xk-32 HW sit
                    }
                }
                for (int i = 0; i < MAX_CID; i++)
                {
                    int p = MyCoordsTable[devtype].sc[i];
                    if (p != -1)
                    {
                        MyMacroTable[p].bank1 = bytewrite / 255;
                    }
                }
                if (MyCoordsTable[devtype].blavailablergb)
                {
                    GetRGBBacklighting();
                    ShowBacklightsRGB();
                }
                else
                {
                    ShowBacklights();
                }
                changes = true;
                blchanges = true;
                blchangesfile = true;
                if (selectedfile != "")
                {
                    this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
            }
            else if (MyCoordsTable[devtype].blavailablergb && !legacybluered)
            {
                byte r, g, b;
                // Each box must parse as a byte. Text that is not a number or lies outside 0-255
                // (for example "300") shows the message and returns before anything is written.
                // "128" is accepted.
                if (!byte.TryParse(txtR.Text, out r) || !byte.TryParse(txtG.Text, out g) || !byte.TryParse(txtB.Text, out b))
                {
                    MessageBox.Show("Invalid Entry-R, G and B must be 0 to 255", title, MessageBoxButtons.OK);
                    return;
                }
                if (selecteddevice != -1)
                {
                    int nWrite;

                    // SET WRITE DATA BUFFER TO ALL 0
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                    {
                        wData[i] = 0;
                    }

                    wData[0] = 0;            // Report ID - usually set to 0, used for modes like Scan with RID
                    wData[1] = 0xA6;    // Always specify IFFM
                    wData[2] = 0;
                    wData[3] = r;
                    wData[4] = g;
                    wData[5] = b;

                    nWrite = 404;
                    while (nWrite == 404)
                    {
                        nWrite = devices[selecteddevice].WriteData(wData);    //leds on LW/MXP and Xk-32 HW sit
                    }

                }
                // The stored colour matches what was sent, so a later redraw shows the same bank-1
                // colour on every mapped key.
                for (int i = 0; i < MAX_CID; i++)
                {
                    int p = MyCoordsTable[devtype].sc[i];
                    if (p != -1)
                    {
                        MyMacroTable[p].bank1r = r;
                        MyMacroTable[p].bank1g = g;
                        MyMacroTable[p].bank1b = b;
                    }
                }
                ShowBacklightsRGB();
                changes = true;
                blchanges = true;
                blchangesfile = true;
                if (selectedfile != "")
                {
                    this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
            }

        }

        /// <summary>
        /// Same as BtnBank1On_Click, but with bank 2 selected by byte 2 set to 1, and the bank2
        /// fields updated.
        /// </summary>
        private void BtnBank2On_Click(object sender, EventArgs e)
        {
            if (devtype == -1) return;
            if (selecteddevice == -1) return;

            if (!MyCoordsTable[devtype].blavailablergb || legacybluered)
            {
                byte bytewrite = 255;
                if (selecteddevice != -1)
                {

                    int nWrite;

                    // SET WRITE DATA BUFFER TO ALL 0
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                    {
                        wData[i] = 0;
                    }

                    wData[0] = 0;            // Report ID - usually set to 0, used for modes like Scan with RID
                    wData[1] = 0xB6;    // Always specify TIFFM
                    wData[2] = 1;
                    wData[3] = bytewrite;

                    nWrite = 404;
                    while (nWrite == 404)
                    {
                        nWrite = devices[selecteddevice].WriteData(wData);    //leds on LW/MXP and Xk-32 HW sit
                    }
                }

                for (int i = 0; i < MAX_CID; i++)
                {
                    int p = MyCoordsTable[devtype].sc[i];
                    if (p != -1)
                    {
                        MyMacroTable[p].bank2 = bytewrite / 255;
                    }
                }
                if (MyCoordsTable[devtype].blavailablergb)
                {
                    GetRGBBacklighting();
                    ShowBacklightsRGB();
                }
                else
                {
                    ShowBacklights();
                }
                changes = true;
                blchanges = true;
                blchangesfile = true;
                if (selectedfile != "")
                {
                    this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
            }
            else if (MyCoordsTable[devtype].blavailablergb && !legacybluered)
            {
                byte r, g, b;
                // The same 0-255 check as for bank 1. It runs before any report, so a bad entry
                // changes neither the device nor the table.
                if (!byte.TryParse(txtR.Text, out r) || !byte.TryParse(txtG.Text, out g) || !byte.TryParse(txtB.Text, out b))
                {
                    MessageBox.Show("Invalid Entry-R, G and B must be 0 to 255", title, MessageBoxButtons.OK);
                    return;
                }
                if (selecteddevice != -1)
                {

                    int nWrite;

                    // SET WRITE DATA BUFFER TO ALL 0
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                    {
                        wData[i] = 0;
                    }

                    wData[0] = 0;            // Report ID - usually set to 0, used for modes like Scan with RID
                    wData[1] = 0xA6;    // Always specify IFFM
                    wData[2] = 1;
                    wData[3] = r;
                    wData[4] = g;
                    wData[5] = b;

                    nWrite = 404;
                    while (nWrite == 404)
                    {
                        nWrite = devices[selecteddevice].WriteData(wData);    //leds on LW/MXP and Xk-32 HW sit
                    }

                }
                for (int i = 0; i < MAX_CID; i++)
                {
                    int p = MyCoordsTable[devtype].sc[i];
                    if (p != -1)
                    {
                        // The stored colour matches what was sent, so a later redraw shows the
                        // same bank-2 colour on every mapped key.
                        MyMacroTable[p].bank2r = r;
                        MyMacroTable[p].bank2g = g;
                        MyMacroTable[p].bank2b = b;
                    }
                }
                ShowBacklightsRGB();
                changes = true;
                blchanges = true;
                blchangesfile = true;
                if (selectedfile != "")
                {
                    this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
            }

        }


        private void button1_Click(object sender, EventArgs e)
        {
            // Shows groupBox1 and hides groupBox13 and groupBox14, so only the first of the three
            // panels is visible.
            groupBox1.Visible = true;
            groupBox13.Visible = false;
            groupBox14.Visible = false;
        }
    }
}
