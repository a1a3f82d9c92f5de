/*
 * Loads a saved macro file into the in-memory macro tables and pushes any backlight setup it holds
 * to the connected device. The menu handler first clears MyMacroTable and MyMacroTableMIDI and
 * keeps copies of both, which it puts back if the open is abandoned. It then reads the file line
 * by line, using three section flags to decide what each line fills. The device line picks either
 * the connected device's layout or an offline layout, found through GetOfflinePid and ReadXMLFile.
 * After reading, the handler redraws the view and calls SetBacklighting, which writes per-key
 * backlight reports into the shared wData buffer only when a device is connected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using PIEHid32Net;

namespace TellaNor
{
    public partial class Form1 : System.Windows.Forms.Form, PIEHid32Net.PIEDataHandler, PIEHid32Net.PIEErrorHandler
    {
        #region Offline Designer
        /// <summary>
        /// Opens a file from the open dialog and replaces the current macro, MIDI and backlight
        /// data with its contents. Unsaved edits, tracked by changes or blchangesfile, are offered
        /// for saving first. Cancel on that prompt or in the dialog leaves everything as it was. On
        /// success the window title shows the file name, and changes is cleared.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StreamReader sr;
            String s;
            // offset is added to each layer entry's index so that L2 entries land after L1 entries
            // in the same table. It is 0 for L1 and layer2offset of the current layout for L2.
            int offset = 0;
            int index;
            // At most one of inlayer, inbacklight and inmidi is set at a time. Each header line
            // sets its own flag and clears the others, and "}" or a line starting with "G" clears
            // all three. Because later checks test these flags, the order of the if blocks in the
            // loop decides how a line is parsed.
            int inlayer = 0;
            int inbacklight = 0;
            // devicelineread records whether the device line has been handled, so only one line is
            // treated as the device line.
            int devicelineread = 0;
            int inmidi = 0;
            // The save prompt is offered only when a file is already selected, so a first open
            // never asks.
            if (selectedfile != "")
            {
                if (changes || blchangesfile)
                {
                    DialogResult dr = System.Windows.Forms.MessageBox.Show("Would you like to save your changes to the file: \n" + selectedfile + "?", title, MessageBoxButtons.YesNoCancel);
                    if (dr == DialogResult.Yes)
                    {
                        SaveFile(selectedfile);
                    }
                    else if (dr == DialogResult.Cancel)
                    {
                        return;
                    }
                } 
            }
            if (openFileDialog1.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            string oldfile = selectedfile;
            selectedfile = openFileDialog1.FileName;
            sr = File.OpenText(selectedfile);
            // Copies of the tables, put back if the open is abandoned below.
            MACRO_TABLE[] oldtable = (MACRO_TABLE[])MyMacroTable.Clone();
            MACRO_TABLE_MIDI[] oldmidi = (MACRO_TABLE_MIDI[])MyMacroTableMIDI?.Clone();
          
            // Every entry up to MAX_SC is reset to empty text and -1 values, so keys that the file
            // does not mention end up unprogrammed and without a backlight setting.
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
                MyMacroTable[i].LCDline1press = "";
                MyMacroTable[i].LCDline2press = "";
                MyMacroTable[i].LCDline1release = "";
                MyMacroTable[i].LCDline2release = "";
                MyMacroTable[i].LCDSpecialFunction = -1;
            }
            if (MyMacroTableMIDI != null)
            {
                // The MIDI table is cleared only if it exists, and 256 entries are assumed. 0xff
                // marks an entry with no macro index.
                for (int i = 0; i < 256; i++)
                {
                    MyMacroTableMIDI[i].macroj = "";
                    MyMacroTableMIDI[i].macroindex = 0xff;
                }
            }
            // The first empty line ends the read, so nothing after a blank line is loaded. This
            // also keeps the Substring(0, 1) calls below from meeting an empty string.
            while ((s = sr.ReadLine()) != null)
            {
                if (s.Length < 1)
                {
                    break;
                }
                if (s == "L1 {")
                {
                    offset = 0;
                    inlayer = 1;
                    inbacklight = 0;
                    inmidi = 0;
                    continue;
                }
                if (s == "L2 {")
                {
                    // When devtype is -1, offset keeps the value it already had, so L2 entries are
                    // stored at the L1 positions.
                    if (devtype != -1)
                    {
                        offset = MyCoordsTable[devtype].layer2offset;
                    }
                    inlayer = 1;
                    inbacklight = 0;
                    inmidi = 0;
                    continue;
                }
                // Only the first line starting with "D" is taken as the device line; devicelineread
                // stays 1 afterwards so a later "D" line falls through to the other checks.
                if ((s.Substring(0, 1) == "D") && devicelineread != 1)
                {
                    devicelineread = 1;
                    inlayer = 0;
                    inbacklight = 0;
                    inmidi = 0;
                    // The device name is the line with its first two characters and its last
                    // character removed, so a line "D[ABC]" gives "ABC".
                    String s1 = s.Substring(2);
                    s1 = s1.Remove(s1.Length - 1);
                    // For names containing XBM, the name is rewritten to match the layout
                    // description before it is compared. For example, "XBM Foo Module" becomes
                    // "XBE Foo".
                    if (s1.Contains("XBM"))
                    {
                        s1 = s1.Replace("XBM", "XBE");
                        s1 = s1.Replace("Module", "");
                        s1 = s1.Trim();
                    }
                    // A name mismatch with a connected device either cancels the open (the reader
                    // is closed and the previous file and tables are put back) or drops to offline
                    // mode and resizes the window for the offline layout.
                    if ((selecteddevice != -1))
                    {
                        // While a device is connected, the comparison is made against the
                        // description of its current layout, MyCoordsTable[devtype].
                        if (MyCoordsTable[devtype].description != s1)
                        {
                            if (System.Windows.Forms.MessageBox.Show("File does not match connected device. Continue working in offline mode?", title, MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button2) == DialogResult.No)
                            {
                                sr.Close();
                                selectedfile = oldfile;
                                oldtable.CopyTo(MyMacroTable, 0);
                                oldmidi?.CopyTo(MyMacroTableMIDI, 0);
                                return;
                            }
                            selecteddevice = -1;
                            noresize = true;
                            groupBox1.Width = 498;
                            noresize = true;
                            program.form1.Width = 1012;
                            noresize = true;
                            program.form1.Height = 645;
                        }
                    }
                    // In offline mode the layout comes from the device XML whose Name equals the
                    // file's device name; a failed load aborts the open after closing the reader
                    // and putting back the previous file and tables.
                    if ((selecteddevice == -1))
                    {
                        // offlinepid is -1 when no device XML has a matching Name, and that value
                        // is passed on to ReadXMLFile unchanged.
                        offlinepid = GetOfflinePid(s1);
                        workingoffline = true;
                        if (ReadXMLFile(offlinepid, 0, -1) == -1)
                        {
                            sr.Close();
                            selectedfile = oldfile;
                            oldtable.CopyTo(MyMacroTable, 0);
                            oldmidi?.CopyTo(MyMacroTableMIDI, 0);
                            return;
                        }
                        // After ReadXMLFile succeeds, devtype is expected to index the offline
                        // layout whose description is shown here.
                        toolStripLabel1.Text = "Device: " + MyCoordsTable[devtype].description + " (offline)";
                    }
                    // The intensities are reset to -1 here, so only values that appear in this
                    // file's Backlighting section are applied later. SetBacklighting skips the
                    // intensity step while bank1intensity is still -1.
                    bank1intensity = -1;
                    bank2intensity = -1;
                    bank1intensityrgb = -1;
                    bank2intensityrgb = -1;
                    continue;
                }
                // This test comes before the layer-entry test, so a line starting with "G" ends a
                // layer section instead of being read as a macro.
                if (s.Substring(0, 1) == "G")
                {
                    inlayer = 0;
                    inbacklight = 0;
                    inmidi = 0;
                    continue;
                }
                if (s == "}")
                {
                    inlayer = 0;
                    inbacklight = 0;
                    inmidi = 0;
                    continue;
                }
                // A layer entry is taken as two index characters, two characters that are skipped,
                // and then the macro text from character 4 onward, cut at the first "}". Its table
                // slot is the HexToBin value of the first two characters plus offset.
                if ((s != "}" && inlayer != 0))
                {
                    inbacklight = 0;
                    inmidi = 0;
                    index = HexToBin(s.Substring(0, 2));

                    MyMacroTable[(index + offset)].macroj = s.Substring(4);
                    int closingbracket = MyMacroTable[(index + offset)].macroj.IndexOf("}");
                    if (closingbracket != -1)
                    {
                        MyMacroTable[(index + offset)].macroj = MyMacroTable[(index + offset)].macroj.Remove(closingbracket);
                    }
                    continue;
                }
                if (s == "Backlighting {")
                {
                    inlayer = 0;
                    inbacklight = 1;
                    inmidi = 0;
                    continue;
                }
                // When a Bank1 Intensity line has no "=" or its value cannot be converted,
                // bank1intensity defaults to 127. Otherwise it takes the text after "=".
                if ((s.Contains("Bank1 Intensity") && inbacklight != 0))
                {
                    bank1intensity = 127;
                    int eq = s.IndexOf("=");
                    if (eq != -1)
                    {
                        try
                        {
                            String temp = s.Substring((eq + 1), s.Length - (eq + 1));
                            bank1intensity = System.Convert.ToInt32(temp);
                        }
                        catch
                        {
                            bank1intensity = 127;
                        }
                    }
                    continue;
                }
                // Bank2 Intensity follows the same rule as bank 1: the default is 127 and the
                // value is the text after "=".
                if ((s.Contains("Bank2 Intensity") && inbacklight != 0))
                {
                    bank2intensity = 127;
                    int eq = s.IndexOf("=");
                    if (eq != -1)
                    {
                        try
                        {
                            String temp = s.Substring((eq + 1), s.Length - (eq + 1));
                            bank2intensity = System.Convert.ToInt32(temp);
                        }
                        catch
                        {
                            bank2intensity = 127;
                        }
                    }
                    continue;
                }
                // For Dim Factor lines the default is 255 instead of 127. Otherwise these lines
                // are parsed like the intensity lines.
                if ((s.Contains("Bank1 Dim Factor") && inbacklight != 0))
                {
                    bank1intensityrgb = 255;
                    int eq = s.IndexOf("=");
                    if (eq != -1)
                    {
                        try
                        {
                            String temp = s.Substring((eq + 1), s.Length - (eq + 1));
                            bank1intensityrgb = System.Convert.ToInt32(temp);
                        }
                        catch
                        {
                            bank1intensityrgb = 255;
                        }
                    }
                    continue;
                }
                // Bank 2's Dim Factor works the same way, falling back to 255.
                if ((s.Contains("Bank2 Dim Factor") && inbacklight != 0))
                {
                    bank2intensityrgb = 255;
                    int eq = s.IndexOf("=");
                    if (eq != -1)
                    {
                        try
                        {
                            String temp = s.Substring((eq + 1), s.Length - (eq + 1));
                            bank2intensityrgb = System.Convert.ToInt32(temp);
                        }
                        catch
                        {
                            bank2intensityrgb = 255;
                        }
                    }
                    continue;
                }
                // Any other line inside Backlighting is a per-key setting. A line with commas
                // holds an RGB triple, and a line without commas holds a single level.
                if ((s != "}" && inbacklight != 0))
                {
                    if (s.Contains(","))
                    {
                        int eq5 = s.IndexOf("=");
                        // The two characters just before "=" name the bank. For "05B1=255, 0,
                        // 128", eq5 is 4, banktype is "B1", the index comes from "05", and r1, g2
                        // and b3 become 255, 0 and 128.
                        String banktype = s.Substring((eq5 - 2), 2);
                        int hxdec = HexToBin(s.Substring(0, 2));

                        s = s.Remove(0, (eq5 + 1));
                        eq5 = s.IndexOf(",");
                        int r1 = System.Convert.ToInt16(s.Substring(0, eq5));
                        s = s.Remove(0, (eq5 + 1)).Trim();

                        eq5 = s.IndexOf(",");
                        int g2 = System.Convert.ToInt16(s.Substring(0, eq5));
                        s = s.Remove(0, (eq5 + 1)).Trim();

                        int b3 = System.Convert.ToInt16(s);
                        if (banktype == "B1")
                        {
                            int swnum = -1;
                            int rcnum = -1;
                            // The file's index is an RGB LED number, not a key. The loop finds the
                            // layout position whose bank1rgb entry equals it, and the last match
                            // wins because the loop does not break. sc then maps that position to
                            // the macro table entry. If no position matches, the line is ignored.
                            for (int i = 0; i < MAX_CID; i++)
                            {
                                if (hxdec == MyCoordsTable[devtype].bank1rgb[i])
                                {
                                    rcnum = i;
                                }
                            }
                            if (rcnum != -1)
                            {
                                swnum = MyCoordsTable[devtype].sc[rcnum];
                                MyMacroTable[swnum].bank1r = r1;
                                MyMacroTable[swnum].bank1g = g2;
                                MyMacroTable[swnum].bank1b = b3;
                            }
                        }
                        else if (banktype == "B2")
                        {
                            int swnum = -1;
                            int rcnum = -1;
                            // Bank 2 uses the same lookup through bank2rgb and then stores the
                            // colour in that key's bank 2 fields.
                            for (int i = 0; i < MAX_CID; i++)
                            {
                                if (hxdec == MyCoordsTable[devtype].bank2rgb[i])
                                {
                                    rcnum = i;
                                }
                            }
                            if (rcnum != -1)
                            {
                                swnum = MyCoordsTable[devtype].sc[rcnum];
                                MyMacroTable[swnum].bank2r = r1;
                                MyMacroTable[swnum].bank2g = g2;
                                MyMacroTable[swnum].bank2b = b3;
                            }
                        }
                    }
                    else
                    {
                        // A single-level line such as "1A B1=2" is split at "=". The index text is
                        // trimmed, so a space before the bank name is allowed. Unlike RGB lines,
                        // the index is used directly as the macro table slot, with no sc mapping.
                        int eq3 = s.IndexOf("=");
                        int bl = System.Convert.ToInt32(s.Substring((eq3 + 1), (s.Length - (eq3 + 1))));
                        int hx = HexToBin(s.Substring(0, (eq3 - 2)).Trim());

                        if (s.Substring((eq3 - 2), 2) == "B1")
                        {
                            MyMacroTable[hx].bank1 = bl;
                        }
                        else if (s.Substring((eq3 - 2), 2) == "B2")
                        {
                            MyMacroTable[hx].bank2 = bl;
                        }
                    }
                    continue;
                }
                if (s == "MIDI {")
                {
                    inmidi = 1;
                    inbacklight = 0;
                    inlayer = 0;
                    continue;
                }
                // Any remaining line is stored as a MIDI macro only inside a MIDI section and only
                // when the MIDI table exists. Its index comes from the first two characters with
                // no layer offset, and its text is cut at "}" as for layer entries.
                if (s != "}")
                {
                    if ((inmidi != 0))
                    {
                        if (MyMacroTableMIDI != null)
                        {
                            inbacklight = 0;
                            index = HexToBin(s.Substring(0, 2));

                            MyMacroTableMIDI[index].macroj = s.Substring(4);
                            int closingbracket = MyMacroTableMIDI[index].macroj.IndexOf("}");
                            if (closingbracket != -1)
                            {
                                MyMacroTableMIDI[index].macroj = MyMacroTableMIDI[index].macroj.Remove(closingbracket);
                            }
                        }
                    }
                }
            }
            sr.Close();
            // The macros are classified and checked before the view is redrawn, so the
            // display reflects what was just loaded.
            ClassifyMacros();
            CheckCurrentMacros();
            firsttime = true;
            // When groupBox13 is hidden, the macro editor is reset to its no-key-selected state
            // and the key icons are redrawn. DoEvents lets the picture box paint before the
            // controls change. When groupBox13 is shown, the backlight view that matches the
            // layout's capabilities is redrawn instead.
            if (groupBox13.Visible == false)
            {
                pictureBox1.Invalidate();
                pictureBox1.Refresh();
                Application.DoEvents();
                groupBox1.Text = "Macro - Select a button to program";
                groupBox1.Enabled = false;
                LblInstruction.Text = "Click on a button to program it.";
                currentcid = -1;
                listBox2.Items.Clear();
                listBox3.Items.Clear();
                richTextBox2.Text = "";
                AllChecksOff(ChkRecord);
                firsttime = true;
                ShowIcons();
            } else if ((MyCoordsTable[devtype].blavailable && !MyCoordsTable[devtype].blavailablergb))
            {
                ShowBacklights();
            } else if ((MyCoordsTable[devtype].blavailablergb))
            {
                ShowBacklightsRGB();
            }
            newtoolStripButton.Enabled = true;
            newToolStripMenuItem.Enabled = true;
            saveasToolStripMenuItem.Enabled = true;
            savetoolStripButton.Enabled = true;
            saveToolStripMenuItem.Enabled = true;
            // In offline mode only Save As stays enabled, so the file cannot be saved in place.
            if (workingoffline == true)
            {
                savetoolStripButton.Enabled = false;
                saveToolStripMenuItem.Enabled = false;
            }
            // SetBacklighting runs after the tables are filled and the view is updated, because it
            // reads the bank values parsed above.
            SetBacklighting();
            if (devtype != -1)
            {
                LblInstruction.Text = "Click on a button to program it.";
            }
            changes = false;
            this.Text = title + " - " + Path.GetFileName(selectedfile);
        }

        /// <summary>
        /// Sends the loaded backlight setup to the connected device. It returns without doing
        /// anything if there is no layout, if CheckforBLInfo reports no backlight data, or if no
        /// device is selected. Single-colour layouts get AllOff followed by intensity and per-key
        /// level reports. RGB layouts get one colour report per key and bank. In both cases the
        /// file's setup may then be made the hardware default.
        /// </summary>
        private void SetBacklighting()
        {
            if (devtype == -1)
            {
                return;
            }
            if (CheckforBLInfo() == false)
            {
                return;
            }
            if (selecteddevice == -1)
            {
                return;
            }
            if ((MyCoordsTable[devtype].blavailable && !MyCoordsTable[devtype].blavailablergb))
            {
                AllOff();
                int errorcode;

                if (bank1intensity != -1)
                {
                    // The bank intensities are sent with command 187 only when the spinners
                    // already hold the file's values. Otherwise the spinners are changed instead, and
                    // their change handlers send the values.
                    if ((numericUpDown1.Value == bank1intensity) && (numericUpDown2.Value == bank2intensity))
                    {
                        // The whole write buffer is cleared only in this branch. Byte 0 is 0, byte
                        // 1 holds the command, and the next two bytes hold the bank 1 and bank 2
                        // intensities.
                        for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                        {
                            wData[i] = 0x00;
                        }
                        wData[0] = 0;
                        wData[1] = 187;
                        wData[2] = (byte)(numericUpDown1.Value);
                        wData[3] = (byte)(numericUpDown2.Value);
                        errorcode = 404;
                        // Each write is repeated for as long as WriteData returns 404 and stops on
                        // any other result.
                        while (errorcode == 404)
                        {
                            errorcode = devices[selecteddevice].WriteData(wData);
                        }
                    }
                    else
                    {
                        int bank2 = bank2intensity;  // numericUpDown1's handler sets bank2intensity from the old spinner value
                        numericUpDown1.Value = bank1intensity;
                        numericUpDown2.Value = bank2;
                    }
                }
                // Layout position 0 is skipped, and positions whose sc entry is -1 have no key.
                // For each key with a bank level, command 181 is sent with the bank's LED number
                // from the layout in byte 2 and the level from the file in byte 3.
                for (int i = 1; i < MAX_CID; i++)
                {
                    int scnumber = MyCoordsTable[devtype].sc[i];
                    if (scnumber != -1)
                    {
                        if (MyMacroTable[scnumber].bank1 != -1)
                        {
                            wData[1] = 181;
                            wData[2] = (byte)(MyCoordsTable[devtype].bank1[i]);
                            wData[3] = (byte)(MyMacroTable[scnumber].bank1);
                            errorcode = 404;
                            while (errorcode == 404)
                            {
                                errorcode = devices[selecteddevice].WriteData(wData);
                            }
                        }
                        if (MyMacroTable[scnumber].bank2 != -1)
                        {
                            wData[1] = 181;
                            wData[2] = (byte)(MyCoordsTable[devtype].bank2[i]);
                            wData[3] = (byte)(MyMacroTable[scnumber].bank2);
                            errorcode = 404;
                            while (errorcode == 404)
                            {
                                errorcode = devices[selecteddevice].WriteData(wData);
                            }
                        }
                    }
                }
            }
            else if (MyCoordsTable[devtype].blavailablergb)
            {
                int errorcode;
                // For RGB layouts, byte 2 always comes from bank1rgb, byte 3 selects the bank (0
                // or 1), bytes 4 to 6 carry red, green and blue, and byte 7 is 0. A bank whose red
                // value is -1 is not sent.
                for (int i = 1; i < MAX_CID; i++)
                {
                    int scnumber = MyCoordsTable[devtype].sc[i];
                    int bnumber = MyCoordsTable[devtype].bank1rgb[i];


                    if (scnumber != -1)
                    {
                        if (MyMacroTable[scnumber].bank1r != -1)
                        {
                            wData[1] = 0xa5;
                            wData[2] = (byte)bnumber;
                            wData[3] = 0x00;
                            wData[4] = (byte)MyMacroTable[scnumber].bank1r;
                            wData[5] = (byte)MyMacroTable[scnumber].bank1g;
                            wData[6] = (byte)MyMacroTable[scnumber].bank1b;
                            wData[7] = 0x00;
                            errorcode = 404;
                            while (errorcode == 404)
                            {
                                errorcode = devices[selecteddevice].WriteData(wData);
                            }
                        }
                        if (MyMacroTable[scnumber].bank2r != -1)
                        {
                            wData[1] = 0xa5;
                            wData[2] = (byte)bnumber;
                            wData[3] = 0x01;
                            wData[4] = (byte)MyMacroTable[scnumber].bank2r;
                            wData[5] = (byte)MyMacroTable[scnumber].bank2g;
                            wData[6] = (byte)MyMacroTable[scnumber].bank2b;
                            wData[7] = 0x00;
                            errorcode = 404;
                            while (errorcode == 404)
                            {
                                errorcode = devices[selecteddevice].WriteData(wData);
                            }
                        }
                    }
                }
            }
            // With duplicate mode off, the user chooses whether to save the setup as the hardware
            // default, and Yes is the default button. With duplicate mode on, it is saved without
            // asking.
            if (duplicateModeToolStripMenuItem.Checked == false)
            {
                if (System.Windows.Forms.MessageBox.Show("File contains a backlighting setup. Do you wish to make this the hardware default backlighting?", title, MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    BtnSaveBacklighting_Click(this, null);
                }
            }
            else
            {
                BtnSaveBacklighting_Click(this, null);
            }
        }

        /// <summary>
        /// Returns the PID of the first Mode under Modes in a device XML whose root Name attribute
        /// equals devicedescription. It searches every .xml file, including subfolders, of the
        /// Devices folder next to the executable. Every file is loaded even after a match, so when
        /// several files match, the last one read wins. The result is -1 when the folder is missing
        /// or nothing matches.
        /// </summary>
        private int GetOfflinePid(string devicedescription)
        {
            string devicespath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Devices");
            int ddpid = -1;
            if (Directory.Exists(devicespath))
            {
                foreach (string file in Directory.GetFiles(devicespath, "*.xml", SearchOption.AllDirectories))
                {
                    XElement root = XElement.Load(file);
                    if (root.Attribute("Name").Value.ToString() == devicedescription)
                    {
                        var mode =
                        from el in root.Elements("Modes").Elements("Mode")
                        select el;
                        foreach (XElement ct in mode)
                        {
                            // Only the first Mode's PID is taken, and the break leaves the loop
                            // after it.
                            ddpid = System.Convert.ToInt32(ct.Attribute("PID").Value);
                            break;
                        }
                    }
                }
            }
            return ddpid;
        }
        #endregion
    }
}
