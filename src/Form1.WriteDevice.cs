/*
 * Writes the key macro table and then the MIDI macro table into the selected device's EEPROM
 * through PIEHid32Net reports, and paints backlight state onto the key image. The write handler
 * prepares the device and checks macro sizes. It then lays out a table of 2-byte pointers followed
 * by the packed macro bytes and sends both. It calls WriteMIDIMacros to repeat the same layout for
 * MIDI macros, and finally restores the on-screen state. Every report shares the wData buffer and,
 * except the endpoint change, is resent while WriteData returns 404. The backlight painters draw
 * onto a copy of the image that ShowImage leaves in pictureBox1 and swap it in, while the colour
 * helpers turn channel levels into a named colour, a full-scale string or a combo index.
 */
using PIEHid32Net;
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Threading;
using System.IO;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Runs only when both a device and a device type are selected; otherwise the click does
        /// nothing. Any early exit after the LCD macros are added puts the text back with
        /// RemoveLCDMacros before returning.
        /// </summary>
        private void writeDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selecteddevice != -1 && devtype != -1)
            {

                if (largeKeySetupToolStripMenuItem.Checked)
                {
                    largeKeySetupToolStripMenuItem_Click(this, null);
                }
                int result = 404;
                // A true result from IntegrityCheck stops the write before the wait cursor is set
                // and before any report reaches the device.
                if (IntegrityCheck("write"))
                {
                    return;
                }
                Cursor = Cursors.WaitCursor;
                int n;
                if (selecteddevice != -1)
                {
                    // Only these five product ids get the zeroed command 213 report first; every
                    // device then gets command 248 below.
                    if (devices[selecteddevice].Pid == 1028 || devices[selecteddevice].Pid == 1031 || devices[selecteddevice].Pid == 1025 || devices[selecteddevice].Pid == 1041 || devices[selecteddevice].Pid == 1044)
                    {
                        for (n = 0; n < devices[selecteddevice].WriteLength; n++)
                        {
                            wData[n] = 0;
                        }
                        wData[1] = 213;         // Device command
                        wData[2] = 0;           // Send 0 to macro address to indicate 14 byte messages
                        result = 404;
                        // There is no retry limit, so this spins for as long as the device keeps
                        // answering 404.
                        while (result == 404)
                        {
                            result = devices[selecteddevice].WriteData(wData);
                        }
                    }
                }
                wData[1] = 248;         // Device command
                wData[2] = 0;           // Send 0 to macro address to indicate 72 byte messages
                result = 404;
                while (result == 404)
                {
                    result = devices[selecteddevice].WriteData(wData);
                }
                // Sleeps on the UI thread, so the form does not respond for this second.
                Thread.Sleep(1000);		// Wait a bit for the device to restart writing

                // One pointer slot per scan code; a slot left at 0 marks a key with no macro
                // stored.
                var macropointers = new int[MAX_SC];
                // Bytes left for macro data after the pointer table, which holds 4 * layer2offset
                // bytes from keymapstart. For example, an EEPROM size of 4096, keymapstart 100 and
                // layer2offset 40 leave 4096 - 100 - 160 = 3836 bytes.
                int maxcharspossible = MyCoordsTable[devtype].sizeofeeprom - MyCoordsTable[devtype].keymapstart - 4 * MyCoordsTable[devtype].layer2offset;
                int totalchars = 0;

                for (int k = 0; k < MAX_SC; k++)
                {
                    macropointers[k] = 0;

                    if (LCDavailable)
                    {
                        // AddLCDMacro rewrites macroj in place, which is why every later exit
                        // calls RemoveLCDMacros to put the text back.
                        MyMacroTable[k].macroj = AddLCDMacro(k);
                    }
                    if (MyMacroTable[k].macroj != "")
                    {
                        // Macros are hex byte pairs separated by single spaces, so (Length + 1) /
                        // 3 is the byte count. For example, "01 02 03" has 8 characters and gives
                        // 9 / 3 = 3 bytes.
                        totalchars += (MyMacroTable[k].macroj.Length + 1) / 3;
                    }
                }
                // Check the number of chars
                if (totalchars > maxcharspossible)
                {
                    // The overrun is reported in bytes, which is totalchars minus the space left.
                    var numchars = (totalchars - maxcharspossible).ToString();
                    // The throwaway owner form is TopMost, so the message appears above other
                    // windows.
                    MessageBox.Show(new Form { TopMost = true, TopLevel = true }, "Macros will overrun memory limit by " + numchars + " bytes (there are 3 bytes for one character press/release). Writing aborted, no macros will be written.", "Memory Limitation", MessageBoxButtons.OK);
                    Cursor = Cursors.Default;
                    if (LCDavailable)
                    {
                        for (int k = 0; k < MAX_SC; k++)  // Restore whatever was written in text format (macro_j is modified when writing to device)
                        {
                            MyMacroTable[k].macroj = RemoveLCDMacros(MyMacroTable[k].macroj, k);
                        }
                    }
                    return;
                }


                // The pointer table starts at keymapstart and has 2 * layer2offset entries of 2
                // bytes, so macro data begins right after it at offset. For example, keymapstart
                // 100 and layer2offset 40 give 80 pointers in 160 bytes, with data from address
                // 260.
                int layer2offset = MyCoordsTable[devtype].layer2offset;
                int keymapstart = MyCoordsTable[devtype].keymapstart;
                int offset = 4 * layer2offset + keymapstart;
                if (MyCoordsTable[devtype].layer2offset == 0)
                {
                    // With no layer2offset in the table, both values come from maxcols. For
                    // example, maxcols 9 gives layer2offset 40 and a 160-byte table, so offset
                    // stays 4 * layer2offset + keymapstart.
                    offset = 16 * (MyCoordsTable[devtype].maxcols + 1) + keymapstart;
                    layer2offset = 8 * (MyCoordsTable[devtype].maxcols + 1) / 2;
                }
                int s = 0;

                // Calculate offset values for macros for high byte values

                int maddress = offset;
                // The loop below overwrites this slot in every branch except a non-empty macro of
                // five characters or fewer on key 0.
                macropointers[0] = offset;

                bool limitreached = false;
                int totallength = 0;
                int numfirstmacroproblem = -1;
                // Covers both layers; indexes from layer2offset upward are the second layer's
                // keys.
                for (int k = 0; k < 2 * layer2offset; k++)
                {
                    // Test for blank
                    if (MyMacroTable[k].macroj != "")
                    {
                        // A non-empty macro of five characters or fewer gets no pointer here and
                        // keeps the 0 set earlier, so its bytes are never sent.
                        if (MyMacroTable[k].macroj.Length > 5)
                        {
                            // A macro starting with "00 00" counts as blank and gets pointer 0.
                            if (MyMacroTable[k].macroj.Substring(0, 5) == "00 00")
                            {
                                macropointers[k] = 0;
                            }
                            else
                            {
                                // Pointers are assigned consecutively, so the macro data must
                                // later be sent in this same key order. The loop that joins the bytes relies on
                                // the non-zero pointers to rebuild that order.
                                macropointers[k] = maddress;
                                // Example: with data starting at 260, a first macro "01 02 03"
                                // gets pointer 260, and the next macro gets 263.
                                maddress += (MyMacroTable[k].macroj.Length + 1) / 3;
                                // s keeps the size of the last macro given a pointer; the
                                // end-address commands 228 and 229 add it to maddress.
                                s = (MyMacroTable[k].macroj.Length + 1) / 3;
                                totallength += s;

                                // The running total is compared with the whole EEPROM size.
                                // numfirstmacroproblem keeps only the first key whose macro pushes
                                // the total past it.
                                if (totallength > MyCoordsTable[devtype].sizeofeeprom)
                                {
                                    limitreached = true;
                                    if (numfirstmacroproblem == -1)
                                    {
                                        numfirstmacroproblem = k;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        macropointers[k] = 0;
                    }
                    // written is updated for every key visited, blank ones included, before the
                    // user answers the limit prompt.
                    MyMacroTable[k].written = MyMacroTable[k].macroj;
                }

                if (limitreached)
                {
                    // The byte overrun is divided by 3 to give characters, since each character
                    // press and release takes 3 bytes.
                    var numbuttons = ((totallength - MyCoordsTable[devtype].sizeofeeprom) / 3).ToString();
                    var layer = "";
                    if (numfirstmacroproblem >= layer2offset)
                    {
                        layer = "Layer 2";
                    }
                    // sctocid maps the scan-code index back to the button id shown to the user.
                    var buttonid = MyCoordsTable[devtype].sctocid[numfirstmacroproblem].ToString();
                    if (MessageBox.Show("Macros limit reached at button" + buttonid + layer + ".  Approximately " + numbuttons + " characters over limit, continue?", "Memory Limitation", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        Cursor = Cursors.Default;
                        if (LCDavailable)
                        {
                            for (int k = 0; k < MAX_SC; k++)  // Restore whatever was written in text format (macro_j is modified when writing to device)
                            {
                                MyMacroTable[k].macroj = RemoveLCDMacros(MyMacroTable[k].macroj, k);
                            }
                        }
                        return;
                    }
                }
                // Only devices whose EEPROM size is exactly 65535 get command 228, which carries
                // maddress + s as two bytes, low byte first. For example, 0x1234 gives 0x34 then
                // 0x12.
                if (MyCoordsTable[devtype].sizeofeeprom == 65535)
                {
                    wData[0] = 0;
                    wData[1] = 228; //ee command byte
                    wData[2] = (byte)(maddress + s);
                    wData[3] = (byte)((maddress + s) >> 8);

                    result = 404;
                    while (result == 404)
                        result = devices[selecteddevice].WriteData(wData);
                }

                for (n = 0; n < devices[selecteddevice].WriteLength; n++)
                    wData[n] = 0;
                // 16 is both the number of pointers per pointer report and, doubled, the number of
                // data bytes per data report.
                int num2write = 16;
                int i;
                // The pointer table goes out 16 entries per report. Each entry takes 2 bytes, so
                // the report address advances 2 * i from keymapstart. macropointers must cover i + 15 for
                // the last report even when 2 * layer2offset is not a multiple of 16.
                for (i = 0; i < 2 * layer2offset; i += num2write)
                {
                    wData[0] = 0;
                    wData[1] = 188;			// ee command byte
                    // Each address is split into low and high bytes by byte casts. For example, i
                    // = 16 and keymapstart 100 give address 132, sent as 132 then 0.
                    wData[2] = (byte)(2 * i + keymapstart);
                    wData[3] = (byte)((2 * i + keymapstart) >> 8);
                    for (n = 0; n < num2write; n++)						// Write 16 2-byte values
                    {
                        // Pointers are stored low byte first, so pointer 260 goes out as 4 then 1.
                        wData[4 + 2 * n] = (byte)macropointers[i + n];		// low byte
                        wData[5 + 2 * n] = (byte)(macropointers[i + n] >> 8);	// high byte
                    }
                    result = 404;
                    while (result == 404)
                    {
                        result = devices[selecteddevice].WriteData(wData);
                    }
                }

                for (n = 0; n < devices[selecteddevice].WriteLength; n++)
                {
                    wData[n] = 0;
                }
                string s2 = "";
                for (i = 0; i < 2 * layer2offset; i++)
                {
                    // Only keys that received a pointer add bytes, so blank, "00 00" and very
                    // short macros take no space in the data area.
                    if (macropointers[i] != 0)
                    {
                        s2 += MyMacroTable[i].macroj.Trim().ToUpper() + " ";
                    }
                }
                // Macro bytes are written from offset, which is the address the first assigned
                // pointer holds.
                int endingaddress = offset;
                // Send 32 bytes at a time
                bool lastreportsent = false;

                while (!lastreportsent)
                {
                    for (n = 0; n < devices[selecteddevice].WriteLength; n++)
                    {
                        wData[n] = 0;
                    }
                    wData[0] = 0;
                    wData[1] = 188;         // ee command byte
                    wData[2] = (byte)endingaddress;
                    wData[3] = (byte)(endingaddress >> 8);
                    // Trimming removes the trailing separator left by the join, and the space left
                    // before the next token after each byte is taken.
                    s2 = s2.Trim();
                    int l = s2.Length;

                    // 32 bytes take 95 characters ("XX" plus a space each, less the last space). A
                    // length over 96 therefore means more than 32 bytes remain. Exactly 32 bytes
                    // or fewer go in the final report, and an empty string still sends one final
                    // report with no data bytes.
                    if (l > 6 * num2write)
                    {
                        for (n = 0; n < 32; n++)
                        {
                            // Each pass takes the leading two-character token, passes it through
                            // HexToBin into the report, then drops it and the following space.
                            string s5 = s2.Substring(0, 2);
                            wData[n + 4] = HexToBin(s5);
                            s2 = s2.Remove(0, 2);
                            s2 = s2.Trim();
                        }
                    }
                    else
                    {
                        // Sends the bytes that remain. For example, a length of 8 gives (8 + 1) /
                        // 3 = 3.
                        for (n = 0; n < (l + 1) / 3; n++)
                        {
                            string s5 = s2.Substring(0, 2);
                            wData[n + 4] = HexToBin(s5);
                            s2 = s2.Remove(0, 2);
                            s2 = s2.Trim();
                        }
                        lastreportsent = true;
                    }

                    result = 404;

                    while (result == 404)
                    {
                        result = devices[selecteddevice].WriteData(wData);
                    }
                    // A full report carries 32 bytes, so the next report's address moves on by 32.
                    endingaddress += num2write * 2; //increment by two as we writing words now
                }
                // MIDI macros are written only after the key macro pointers and data have been
                // sent.
                WriteMIDIMacros();

                MIDIInboundToolStripMenuItem.ForeColor = SystemColors.ControlText;
                // Product 1443 gets an extra prompt to wait for its LEDs before the user goes on.
                if (devices[selecteddevice].Pid == 1443)
                {
                    MessageBox.Show("WAIT for the 3 red LEDs to stop flashing", title, MessageBoxButtons.OK);
                }
                Cursor = Cursors.Default;
                // The endpoint change sends command 204 with destinationep once, with no retry on
                // 404. It then shows form4 modally if it is not already visible and closes this
                // form; the statements after Close still run.
                if (hwepselected)
                {
                    dontenumerate = true;
                    toolStripStatusLabel1.Text = "Changing endpoint...";
                    Refresh();
                    Cursor = Cursors.WaitCursor;
                    wData[0] = 0;
                    wData[1] = 204;
                    wData[2] = (byte)destinationep;
                    result = devices[selecteddevice].WriteData(wData);
                    endpointfrommacro = -1;
                    mismatch = false;

                    if (!program.form4.Visible)
                    {
                        program.form4.ShowDialog();
                    }
                    Close();
                }
                if (LCDavailable)
                {
                    // Puts back the macro text that AddLCDMacro changed, so the editor shows what
                    // the user typed.
                    for (int k = 0; k < MAX_SC; k++)  // Restore whatever was written in text format (macro_j is modified when writing to device
                    {
                        MyMacroTable[k].macroj = RemoveLCDMacros(MyMacroTable[k].macroj, k);
                    }
                }
                ShowIcons();
                // The key display is redrawn only when a key is still selected.
                if (currentcid != -1)
                {
                    ShowTarget(currentcid);
                }
            }
        }

        /// <summary>
        /// Writes MyMacroTableMIDI with the same pointer-table-then-data layout, but the table
        /// starts at MaxAddressToRead + 1. Nothing is sent when the table is null. Command 229 goes
        /// out before the limit check, so the device receives the end address even if the user then
        /// declines to continue. No LCD macro handling takes place here.
        /// </summary>
        private void WriteMIDIMacros()
        {
            if (MyMacroTableMIDI == null)
            {
                return;
            }
            // macropointers has 256 entries. 2 * layer2offset, rounded up to a multiple of 16, must not
            // exceed that.
            var macropointers = new int[256];
            // The array is already zeroed by new; only the first 128 slots are cleared again.
            for (int k = 0; k < 128; k++)
            {
                macropointers[k] = 0;
            }

            int layer2offset = MyCoordsTable[devtype].layer2offset;
            int keymapstart = MaxAddressToRead + 1;		// keymapstart has to correspond to where EEPROM macro area actually starts
            int offset = 4 * layer2offset + keymapstart;
            // When layer2offset is 0, both values come from maxcols, as in the key macro write.
            if (MyCoordsTable[devtype].layer2offset == 0)
            {
                offset = 16 * (MyCoordsTable[devtype].maxcols + 1) + keymapstart;
                layer2offset = 8 * (MyCoordsTable[devtype].maxcols + 1) / 2;
            }
            int s = 0;

            // Calculate offset values for macros for high byte values

            int maddress = offset;
            macropointers[0] = offset;

            bool limitreached = false;
            int totallength = 0;
            int numfirstmacroproblem = -1;
            // Same pointer assignment rules as the key table: blank, "00 00" and macros of five
            // characters or fewer get no space.
            for (int k = 0; k < 2 * layer2offset; k++)
            {
                // Test for blank
                if (MyMacroTableMIDI[k].macroj != "")
                {
                    if (MyMacroTableMIDI[k].macroj.Length > 5)
                    {
                        if (MyMacroTableMIDI[k].macroj.Substring(0, 5) == "00 00")
                        {
                            macropointers[k] = 0;
                        }
                        else
                        {
                            macropointers[k] = maddress;
                            maddress += (MyMacroTableMIDI[k].macroj.Length + 1) / 3;
                            s = (MyMacroTableMIDI[k].macroj.Length + 1) / 3;
                            totallength += s;

                            if (totallength > MyCoordsTable[devtype].sizeofeeprom)
                            {
                                limitreached = true;
                                if (numfirstmacroproblem == -1)
                                {
                                    numfirstmacroproblem = k;
                                }
                            }
                        }
                    }
                }
                else
                {
                    macropointers[k] = 0;
                }
                // written mirrors macroj for each visited MIDI key before the limit prompt.
                MyMacroTableMIDI[k].written = MyMacroTableMIDI[k].macroj;
            }

            int result;
            wData[0] = 0;
            wData[1] = 229;			// ee command byte
            // maddress + s: the running end address plus the size of the last MIDI macro given a
            // pointer, sent low byte first.
            wData[2] = (byte)(maddress + s);
            wData[3] = (byte)((maddress + s) >> 8);

            result = 404;
            while (result == 404)
            {
                result = devices[selecteddevice].WriteData(wData);
            }

            // Declining the prompt returns before the pointer table is written, after command 229
            // has already been sent.
            if (limitreached)
            {
                var numbuttons = ((totallength - MyCoordsTable[devtype].sizeofeeprom) / 3).ToString();
                string layer = "";
                if (numfirstmacroproblem >= layer2offset)
                {
                    layer = "Layer 2";
                }
                var buttonid = MyCoordsTable[devtype].sctocid[numfirstmacroproblem].ToString();
                if (MessageBox.Show("Macros limit reached at button" + buttonid + layer + ".  Approximately " + numbuttons + " characters over limit, continue?", "Memory Limitation", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    Cursor = Cursors.Default;
                    return;
                }
            }


            int n;
            for (n = 0; n < devices[selecteddevice].WriteLength; n++)
            {
                wData[n] = 0;
            }

            int i;
            int num2write = 16;
            // Pointer reports carry 16 little-endian entries each, addressed 2 * i bytes past this
            // method's keymapstart.
            for (i = 0; i < 2 * layer2offset; i += num2write)
            {
                wData[0] = 0;
                wData[1] = 188;			// ee command byte
                wData[2] = (byte)(2 * i + keymapstart); // Start address where writes to button macro addresses
                wData[3] = (byte)((2 * i + keymapstart) >> 8);
                for (n = 0; n < num2write; n++)                     // Write 16 2-byte values
                {
                    wData[4 + 2 * n] = (byte)macropointers[i + n];         // low byte
                    wData[5 + 2 * n] = (byte)(macropointers[i + n] >> 8);  // high byte
                }
                result = 404;
                while (result == 404)
                {
                    result = devices[selecteddevice].WriteData(wData);
                }
            }

            for (n = 0; n < devices[selecteddevice].WriteLength; n++)
            {
                wData[n] = 0;
            }

            string s2 = "";
            // Joins the macros in ascending key order, which is the order their pointers were
            // assigned.
            for (i = 0; i < 2 * layer2offset; i++)
            {
                if (macropointers[i] != 0)
                {
                    s2 = s2 + MyMacroTableMIDI[i].macroj.Trim().ToUpper() + " ";
                }
            }
            int endingaddress = offset;
            // Send 32 bytes at a time

            bool lastreportsent = false;

            while (!lastreportsent)
            {
                for (n = 0; n < devices[selecteddevice].WriteLength; n++)
                {
                    wData[n] = 0;
                }
                wData[0] = 0;
                wData[1] = 188;			// ee command byte
                wData[2] = (byte)endingaddress;
                wData[3] = (byte)(endingaddress >> 8);
                s2 = s2.Trim();
                int l = s2.Length;
                // More than 96 characters means more than 32 bytes remain, so a full 32-byte
                // report is sent; otherwise the rest goes in a last report.
                if (l > 6 * num2write)
                {
                    for (n = 0; n < 32; n++)
                    {
                        string s5 = s2.Substring(0, 2);
                        wData[n + 4] = HexToBin(s5);
                        s2 = s2.Remove(0, 2);
                        s2 = s2.Trim();
                    }
                }
                else
                {
                    for (n = 0; n < (l + 1) / 3; n++)
                    {
                        string s5 = s2.Substring(0, 2);
                        wData[n + 4] = HexToBin(s5);
                        s2 = s2.Remove(0, 2);
                        s2 = s2.Trim();
                    }
                    lastreportsent = true;
                }

                result = 404;
                while (result == 404)
                {
                    result = devices[selecteddevice].WriteData(wData);
                }
                // Keeps the address in step with the 32 bytes a full report carries.
                endingaddress += num2write * 2; //increment by two as we writing words now
            }
        }

        /// <summary>
        /// Sets waitFlag to 1 and disables the timer, so each enable produces a single tick.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            waitFlag = 1;
            timer2.Enabled = false;
        }

        /// <summary>
        /// Empty handler; the write handler's call to it when the item is checked changes nothing.
        /// </summary>
        private void largeKeySetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clears the key selection. currentcid -1 means no key is selected, so the key that was
        /// selected is redrawn without its mark.
        /// </summary>
        private void Deselect()
        {
            // The id is kept because currentcid is set to -1 below, and ShowIconsSingle needs the
            // old key to redraw it.
            int wascid = currentcid;
            pictureBox1.Refresh();
            // Lets the pending repaint of pictureBox1 finish before the controls are cleared.
            Application.DoEvents();
            groupBox1.Text = "Macro - Select a button to program";
            // The macro editor stays disabled until another key is clicked.
            groupBox1.Enabled = false;
            LblInstruction.Text = "Click on a button to program it.";
            currentcid = -1;
            listBox2.Items.Clear();
            listBox3.Items.Clear();
            richTextBox2.Text = "";
            AllChecksOff(ChkRecord);
            ShowIconsSingle(wascid, wascid);
        }

        /// <summary>
        /// Asks to save only when a file name is set and changes or blchangesfile is true; unsaved
        /// work with no file name is dropped without a prompt. Yes saves and continues, No
        /// continues without saving, and Cancel leaves everything as it was.
        /// </summary>
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedfile != "")
            {
                if (changes || blchangesfile)
                {
                    DialogResult ans = MessageBox.Show("Would you like to save your changes to " + selectedfile + "?", title, MessageBoxButtons.YesNoCancel);
                    if (ans == DialogResult.Yes)
                    {
                        SaveFile(selectedfile);
                    }
                    else if (ans == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }

            duplicateModeToolStripMenuItem.Checked = false;
            selectedfile = "";
            ClearAllMacros();
            // The cleared layout is flagged as changed right after being reset.
            changes = true;
            Text = title;
            CboLayer.SelectedIndex = 0;
            Deselect();

            // Backlights are repainted only while their group box is shown, so the drawing matches
            // the cleared table.
            if (groupBox13.Visible)
            {
                ShowBacklights();
            }
        }

        /// <summary>
        /// Draws a blue LED image above and a red LED image below each key that has those backlight
        /// banks, on or off according to the key's bank1 and bank2 values, over a copy of the key
        /// image.
        /// </summary>
        public void ShowBacklights()
        {
            ShowImage();
            // Nothing is drawn when ShowImage leaves no image in pictureBox1.
            if (pictureBox1.Image == null)
            {
                return;
            }
            var gr = new Bitmap(pictureBox1.Image);
            Graphics gImage = Graphics.FromImage(gr);
            Path.GetDirectoryName(Application.ExecutablePath);
            mismatch = false;
            // Key ids start at 1; index 0 is never drawn.
            for (int i = 1; i < MAX_CID; i++)
            {
                // sc maps a key id to its macro table index, and -1 means the id has no key.
                var j = MyCoordsTable[devtype].sc[i];
                if (j != -1)
                {
                    // Positions: x is centered over keyswitch, y is above image
                    if (MyCoordsTable[devtype].bank1[i] != -1)
                    {
                        Image myimage = pbLEDBlueOff.Image;
                        // Only a bank1 value of exactly 1 counts as on; any other value draws the
                        // off image.
                        if (MyMacroTable[j].bank1 == 1)
                        {
                            myimage = pbLEDBlue.Image;
                        }

                        var x1 = Convert.ToInt32(MyCoordsTable[devtype].x1[i]);
                        var y1 = Convert.ToInt32(MyCoordsTable[devtype].y1[i]);
                        var x2 = Convert.ToInt32(MyCoordsTable[devtype].x2[i]);
                        var y2 = Convert.ToInt32(MyCoordsTable[devtype].y2[i]);

                        float w = myimage.Width;
                        float h = myimage.Height;

                        var space = 10;
                        if ((x2 - x1) > 0)
                        {
                            // Drawn at twice its size and centred over the key. For example, x1
                            // 100, x2 160 and a width of 8 give a left edge of 100 + 30 - 8 = 122
                            // with a width of 16. Keys whose x2 is not greater than x1 get no LED.
                            gImage.DrawImage(myimage, x1 + ((x2 - x1) / 2) - w, y1 + space, w * 2, h * 2);
                        }
                    }

                    // Positions: x is centered over keyswitch, y is below image
                    if (MyCoordsTable[devtype].bank2[i] != -1)
                    {
                        Image myimage = pbLEDRedOff.Image;
                        if (MyMacroTable[j].bank2 == 1)
                        {
                            myimage = pbLEDRed.Image;
                        }

                        var x1 = Convert.ToInt32(MyCoordsTable[devtype].x1[i]);
                        var y1 = Convert.ToInt32(MyCoordsTable[devtype].y1[i]);
                        var x2 = Convert.ToInt32(MyCoordsTable[devtype].x2[i]);
                        var y2 = Convert.ToInt32(MyCoordsTable[devtype].y2[i]);

                        float w = myimage.Width;
                        float h = myimage.Height;

                        var space = 10;
                        if ((x2 - x1) > 0)
                        {
                            // Placed inside the key's lower edge. For example, y2 200 and a height
                            // of 8 put the top at 200 - 10 - 16 = 174, so the bottom edge is at
                            // 190.
                            gImage.DrawImage(myimage, x1 + ((x2 - x1) / 2) - w, y2 - space - h * 2, w * 2, h * 2);
                        }
                    }
                }
            }
            gImage.Dispose();
            Image oldimage = pictureBox1.Image;
            // The new bitmap is assigned before the old image is disposed, so the picture box
            // never holds a disposed image.
            pictureBox1.Image = gr;
            oldimage.Dispose();
            LblInstruction.Text = "Click on backlight to turn on or off and/or use available options shown";
        }

        /// <summary>
        /// Draws a colour swatch above and below each key with RGB backlight banks, using the named
        /// colour that GetRGBColorFromRGB picks for the key's channel levels. Any bank whose
        /// channels are all zero gets the blue off image.
        /// </summary>
        public void ShowBacklightsRGB()
        {
            ShowImage();
            if (pictureBox1.Image == null)
            {
                return;
            }
            var gr = new Bitmap(pictureBox1.Image);
            Graphics gImage = Graphics.FromImage(gr);
            Path.GetDirectoryName(Application.ExecutablePath);
            mismatch = false;
            for (int i = 1; i < MAX_CID; i++)
            {
                var j = MyCoordsTable[devtype].sc[i];
                if (MyCoordsTable[devtype].bank1rgb[i] != -1 && j != -1)
                {
                    Image myimage;
                    if (MyMacroTable[j].bank1r == 0 && MyMacroTable[j].bank1g == 0 && MyMacroTable[j].bank1b == 0)
                    {
                        myimage = pbLEDBlueOff.Image;
                    }
                    else
                    {
                        // This call also clears the colour combo selection when the levels match
                        // no named colour.
                        var bgcolor = GetRGBColorFromRGB(MyMacroTable[j].bank1r, MyMacroTable[j].bank1g, MyMacroTable[j].bank1b);
                        var bitmap = new Bitmap(pbRGB.Width, pbRGB.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        using (var g = Graphics.FromImage(bitmap))
                        using (var brush = new SolidBrush(bgcolor))
                        {
                            g.FillRectangle(brush, new Rectangle(0, 0, pbRGB.Width, pbRGB.Height));
                            // The previous swatch is replaced and disposed. Each swatch is drawn
                            // into gr before the next key replaces it, so disposal never touches
                            // an image still in use.
                            Image oldswatch = pbRGB.Image;
                            pbRGB.Image = bitmap;
                            oldswatch?.Dispose();
                        }
                        myimage = pbRGB.Image;
                    }

                    // Positions: x is centered over keyswitch, y is above image
                    var x1 = Convert.ToInt32(MyCoordsTable[devtype].x1[i]);
                    var y1 = Convert.ToInt32(MyCoordsTable[devtype].y1[i]);
                    var x2 = Convert.ToInt32(MyCoordsTable[devtype].x2[i]);
                    var y2 = Convert.ToInt32(MyCoordsTable[devtype].y2[i]);

                    float w = myimage.Width;
                    float h = myimage.Height;

                    var space = 10;
                    if ((x2 - x1) > 0)
                    {
                        gImage.DrawImage(myimage, x1 + ((x2 - x1) / 2) - w, y1 + space, w * 2, h * 2);
                    }
                }

                // Positions: x is centered over keyswitch, y is below image
                if (MyCoordsTable[devtype].bank2rgb[i] != -1 && j != -1)
                {
                    Image myimage;
                    if (MyMacroTable[j].bank2r == 0 && MyMacroTable[j].bank2g == 0 && MyMacroTable[j].bank2b == 0)
                    {
                        // The second bank also uses the blue off image when all its channels are
                        // zero.
                        myimage = pbLEDBlueOff.Image;
                    }
                    else
                    {
                        var bgcolor = GetRGBColorFromRGB(MyMacroTable[j].bank2r, MyMacroTable[j].bank2g, MyMacroTable[j].bank2b);
                        var bitmap = new Bitmap(pbRGB.Width, pbRGB.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        using (var g = Graphics.FromImage(bitmap))
                        using (var brush = new SolidBrush(bgcolor))
                        {
                            g.FillRectangle(brush, new Rectangle(0, 0, pbRGB.Width, pbRGB.Height));
                            Image oldswatch = pbRGB.Image;
                            pbRGB.Image = bitmap;
                            oldswatch?.Dispose();
                        }
                        myimage = pbRGB.Image;
                    }

                    // Positions: x is centered over keyswitch, y is below image
                    var x1 = Convert.ToInt32(MyCoordsTable[devtype].x1[i]);
                    var y1 = Convert.ToInt32(MyCoordsTable[devtype].y1[i]);
                    var x2 = Convert.ToInt32(MyCoordsTable[devtype].x2[i]);
                    var y2 = Convert.ToInt32(MyCoordsTable[devtype].y2[i]);

                    float h = myimage.Height;
                    float w = myimage.Width;

                    var space = 10;
                    if ((x2 - x1) > 0)
                    {
                        // Same geometry as the bank2 LED in ShowBacklights: twice size, centred on
                        // x, bottom edge 10 pixels above y2.
                        gImage.DrawImage(myimage, x1 + ((x2 - x1) / 2) - w, y2 - space - h * 2, w * 2, h * 2);
                    }
                }
            }
            gImage.Dispose();
            Image oldimage = pictureBox1.Image;
            pictureBox1.Image = gr;
            oldimage.Dispose();
            LblInstruction.Text = "Click on backlight to turn on or off and/or use available options shown";
        }

        /// <summary>
        /// Picks a named colour by which channels are non-zero and by their ratios; anything else
        /// gives Gray. For example, 200, 100, 0 gives g / r = 0.5, which is Yellow. Likewise 250,
        /// 8, 37 gives b / r = 0.148 and g / r = 0.032, which is Pink.
        /// </summary>
        private Color GetRGBColorFromRGB(double r, double g, double b)
        {
            Color ret = Color.Gray;
            // Equal channels give White, including all three at zero.
            if (r == g && r == b)
            {
                ret = Color.White;
            }
            else if (r != 0 && g == 0 && b == 0)
            {
                ret = Color.Red;
            }
            else if (r == 0 && g != 0 && b == 0)
            {
                ret = Color.Green;
            }
            else if (r == 0 && g == 0 && b != 0)
            {
                ret = Color.Blue;
            }
            else if (r != 0 && g != 0 && b == 0)
            {
                var rn = Convert.ToDouble(r);
                var gn = Convert.ToDouble(g) / rn;
                // Green at about half of red is Yellow; green at 6 to 10 percent of red is Orange;
                // any other ratio stays Gray.
                if (gn > 0.48 && gn < 0.52)
                {
                    ret = Color.Yellow;
                }
                else if (gn > 0.06 && gn < 0.1)
                {
                    ret = Color.Orange;
                }
            }
            else if (r == 0 && g != 0 && b != 0)
            {
                var bn = Convert.ToDouble(b);
                var gn = Convert.ToDouble(g);
                var gb = bn / gn;
                if (gb > 0.48 && gb < 0.52)
                {
                    ret = Color.Turquoise;
                }
            }
            else if (r != 0 && g == 0 && b != 0)
            {
                var rn = Convert.ToDouble(r);
                var bn = Convert.ToDouble(b);
                var rb = rn / bn;
                // The Purple band is wider, so red from 48 to 60 percent of blue qualifies.
                if (rb > 0.48 && rb < 0.60)
                {
                    ret = Color.Purple;
                }
            }
            else if (r != 0 && g != 0 && b != 0)
            {
                var rn = Convert.ToDouble(r);
                var gn = Convert.ToDouble(g);
                var bn = Convert.ToDouble(b);
                var br = bn / rn;
                if (br > 0.14 && br < 0.16)
                {
                    var gr = gn / rn;
                    if (gr > 0.024 && gr < 0.04)
                    {
                        ret = Color.Pink;
                    }
                }
            }
            // Clearing the combo selection is a side effect on the form, so a Gray result leaves
            // no colour chosen.
            if (ret == Color.Gray)
            {
                cboColor.SelectedIndex = -1;
            }
            return ret;
        }

        /// <summary>
        /// Gives the full-scale level string for the colour GetRGBColorFromRGB would pick. Each
        /// string falls inside the same ratio band, so "255, 129, 0" (129 / 255 = 0.506) maps back
        /// to Yellow. Levels matching no named colour, and all-zero levels, give an empty string.
        /// </summary>
        private string GetMaxRGBStringFromRGB(double r, double g, double b)
        {
            string ret = "";
            if (r == g && r == b)
            {
                // Unlike GetRGBColorFromRGB, equal channels at zero give an empty string here
                // rather than white.
                if (r != 0)
                {
                    ret = "255, 255, 255";
                }
            }
            else if (r != 0 && g == 0 && b == 0)
            {
                ret = "255, 0, 0";
            }
            else if (r == 0 && g != 0 && b == 0)
            {
                ret = "0, 255, 0";
            }
            else if (r == 0 && g == 0 && b != 0)
            {
                ret = "0, 0, 255";
            }
            else if (r != 0 && g != 0 && b == 0)
            {
                var rn = Convert.ToDouble(r);
                var gn = Convert.ToDouble(g) / rn;
                if (gn > 0.48 && gn < 0.52)
                {
                    ret = "255, 129, 0";
                }
                else if ((gn > 0.06 && gn < 0.1))
                {
                    ret = "255, 20, 0";
                }
            }
            else if (r == 0 && g != 0 && b != 0)
            {
                var bn = Convert.ToDouble(b);
                var gn = Convert.ToDouble(g);
                var gb = bn / gn;
                if (gb > 0.48 && gb < 0.52)
                {
                    ret = "0, 255, 129";
                }
            }
            else if (r != 0 && g == 0 && b != 0)
            {
                var rn = Convert.ToDouble(r);
                var bn = Convert.ToDouble(b);
                var rb = rn / bn;
                if (rb > 0.48 && rb < 0.60)
                {
                    ret = "150, 0, 255";
                }
            }
            else if (r != 0 && g != 0 && b != 0)
            {
                var rn = Convert.ToDouble(r);
                var gn = Convert.ToDouble(g);
                var bn = Convert.ToDouble(b);
                var br = bn / rn;
                if (br > 0.14 && br < 0.16)
                {
                    var gr = gn / rn;
                    if (gr > 0.024 && gr < 0.04)
                    {
                        ret = "255, 8, 40";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps a named colour to its combo position, in the order Red, Orange, Yellow, Green,
        /// Turquoise, Blue, Pink, Purple, White (0 to 8). Gray and any other colour give -1.
        /// System.Drawing colour equality also compares the known-colour name, so a colour built
        /// from the same ARGB numbers does not match these constants.
        /// </summary>
        private int GetRGBCboColorIndexFromColor(Color thiscolor)
        {
            int ret = -1;
            if (thiscolor == Color.Red)
            {
                ret = 0;
            }
            else if (thiscolor == Color.Orange)
            {
                ret = 1;
            }
            else if (thiscolor == Color.Yellow)
            {
                ret = 2;
            }
            else if (thiscolor == Color.Green)
            {
                ret = 3;
            }
            else if (thiscolor == Color.Turquoise)
            {
                ret = 4;
            }
            else if (thiscolor == Color.Blue)
            {
                ret = 5;
            }
            else if (thiscolor == Color.Pink)
            {
                ret = 6;
            }
            else if (thiscolor == Color.Purple)
            {
                ret = 7;
            }
            else if (thiscolor == Color.White)
            {
                ret = 8;
            }
            return ret;
        }

        /// <summary>
        /// Formats the colour as "RGB(r,g,b)" with no spaces. For example, Color.Orange gives
        /// "RGB(255,165,0)".
        /// </summary>
        private static string RGBConverter(Color c)
        {
            return "RGB(" + c.R.ToString() + "," + c.G.ToString() + "," + c.B.ToString() + ")";
        }
    }
}
