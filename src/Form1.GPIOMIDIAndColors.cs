/*
 * Edits key macros, MIDI note mappings and backlight settings for the main form through its
 * WinForms event handlers. A macro is a hex-byte string with a header giving how many press (make)
 * and release (break) codes follow. The GPIO handlers split the current key's macro in
 * MyMacroTable[currentsc] with GetMacroPressOrRelease. They then rebuild it so the five GPIO bytes
 * replace either the press list or the release list, and the other list is kept. The MIDI panel
 * copies the MIDI table into a save table when it opens, so Cancel can restore it. The flags
 * dontriggergpio and donttriggermidiresponse are raised around selections made in code, so those
 * changes do not write back into the tables. The backlight code switches the LED group box between
 * an RGB layout and a legacy layout, and fills a table of nine preset colours at ten brightness
 * levels.
 */
using PIEHid32Net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Xml.Linq;
using TellaNor;
using static PIEHid32Net.PIEDevice;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Splits a stored macro string into its press (pressrelease 1) or release (pressrelease 0)
        /// code list. Bytes are two hex digits plus a space, so each takes 3 characters and a list
        /// of n bytes is n*3-1 characters long. The header holds the make count and then the break
        /// count; a first byte of FF means the make count is a 16-bit value in the next two bytes.
        /// </summary>
        private String GetMacroPressOrRelease(String thismacro, int pressrelease)
        {
            thismacro = thismacro.Trim();
            String macrocode = "";
            // A trimmed string under six characters, such as a bare two-byte header, returns the
            // empty list.
            if (thismacro.Length < 6) return macrocode;
            if (thismacro == "00 00") return macrocode;
            int makecount = 0;
            int breakcount = 0;
            int codeindex = 0;
            if (HexToBin(thismacro.Substring(0, 2)) == 0xff)
            {
                int hbyte = HexToBin(thismacro.Substring(3, 2));
                int lbyte = HexToBin(thismacro.Substring(6, 2));
                // With the FF prefix the make count is hbyte*256+lbyte, e.g. "FF 01 02" gives
                // 258, and the codes begin after four header bytes, at index 12.
                makecount = 256 * hbyte + lbyte;
                codeindex = 12;
            }
            else
            {
                // Plain header, e.g. "02 01 AA BB CC": make count 2, break count 1, codes begin at
                // index 6.
                makecount = HexToBin(thismacro.Substring(0, 2));
                codeindex = 6;
            }
            // The break count is the header byte just before the codes: index 3, or 9 after FF.
            breakcount = HexToBin(thismacro.Substring(codeindex - 3, 2));
            // A pressrelease value other than 1 or 0 matches neither branch and returns the empty
            // string.
            if (pressrelease == 1)
            {//make-codes are press codes
                if (makecount == 0) return macrocode;
                // The string must hold at least as many codes as the header counts; otherwise
                // Substring throws ArgumentOutOfRangeException.
                macrocode = thismacro.Substring(codeindex, makecount * 3 - 1);
            }
            else if (pressrelease == 0)
            {//break-codes are release codes
                if (breakcount == 0) return macrocode;
                // Break codes follow the make codes; for the example this is Substring(12, 2) =
                // "CC".
                macrocode = thismacro.Substring(makecount * 3 + codeindex, breakcount * 3 - 1);
            }
            return macrocode;
        }

        /// <summary>
        /// Both combo handlers rebuild the macro unless ShowGPIOMacroNew is loading the current
        /// values; it raises dontriggergpio so that loading does not overwrite the macro it is
        /// reading.
        /// </summary>
        private void cboGPIOPin_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (dontriggergpio) return;
            SetGPIOMacroNew();
        }

        private void cboGPIOState_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (dontriggergpio) return;
            SetGPIOMacroNew();
        }

        /// <summary>
        /// Rebuilds the current key's macro so the GPIO command becomes the press list (press
        /// radio) or the release list (release radio), and the existing codes of the other list are
        /// kept.
        /// </summary>
        private void SetGPIOMacroNew()
        {
            String whichvalue = "B5 ";
            // The third GPIO byte is B3 when the first entry of gpiomacros contains B3 in any
            // letter case, and B5 otherwise.
            if (gpiomacros[0].ToUpper().Contains("B3")) whichvalue = "B3 ";

            // An empty pin text gives 0 here, but the test below then skips the rebuild; pin text
            // that is not a number makes ToInt16 throw.
            int pin = cboGPIOPin.Text != "" ? System.Convert.ToInt16(cboGPIOPin.Text) : 0;
            int state = cboGPIOState.SelectedIndex;
            // Nothing is written until both a pin and a state are chosen; currentsc must index a
            // valid entry of MyMacroTable.
            if (state != -1 && cboGPIOPin.Text != "")
            {
                String macroj = "";
                if (rbGPIOPress.Checked)
                {
                    // The new list is five bytes long: FC, 03, the B3/B5 byte, the pin and the
                    // state.
                    String pincount = "05";
                    String orm = GetMacroPressOrRelease(MyMacroTable[currentsc].macroj, 0);
                    int breakcount = GetBreakCount(MyMacroTable[currentsc].macroj);
                    // Example with the B5 value, pin 3 and state 1 on "02 01 AA BB CC": the old
                    // release list "CC" is kept, giving "05 01 FC 03 B5 03 01 CC".
                    macroj = pincount + " " + BinToHex((byte)breakcount) + " FC 03 " + whichvalue + BinToHex((byte)pin) + " " + BinToHex((byte)state) + " " + orm;
                }
                else
                {
                    String pincount = "05";
                    String orm = GetMacroPressOrRelease(MyMacroTable[currentsc].macroj, 1);
                    int makecount = GetMakeCount(MyMacroTable[currentsc].macroj);
                    // Without this check a macro with no press codes would get two spaces between
                    // its header and the GPIO bytes.
                    String space = "";
                    if (makecount > 0)
                    {
                        space = " ";
                    }
                    // For the same example in release mode the result is "02 05 AA BB FC 03 B5 03
                    // 01": the press codes stay and the GPIO bytes become the release list.
                    macroj = BinToHex((byte)makecount) + " " + pincount + space + orm + " FC 03 " + whichvalue + BinToHex((byte)pin) + " " + BinToHex((byte)state);
                }
                // Trim removes the trailing space left when the press branch appends an empty
                // release list.
                MyMacroTable[currentsc].macroj = macroj.Trim();
                // The type is 1000 plus the pin combo index, so each pin position gets its own
                // type value.
                MyMacroTable[currentsc].macrotype = 1000 + cboGPIOPin.SelectedIndex;
                TxtCustom.Text = MyMacroTable[currentsc].macroj;
                // macrojraw is not changed by this method; its current value is only shown again.
                TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;
            }
        }

        /// <summary>
        /// Loads the pin and state combos from the list chosen by the press/release radio, if that
        /// list starts with a GPIO command.
        /// </summary>
        private void ShowGPIOMacroNew(String thismacro)
        {
            String ormmacro = "";
            if (rbGPIOPress.Checked)
            {
                ormmacro = GetMacroPressOrRelease(thismacro, 1);
            }
            else
            {
                ormmacro = GetMacroPressOrRelease(thismacro, 0);
            }
            if (ormmacro != "")
            {
                // Lists shorter than nine characters are compared as they are, which avoids a
                // Substring past the end.
                String hiormmacro = ormmacro.Length < 9 ? ormmacro : ormmacro.Substring(0, 9);
                if (hiormmacro == "FC 03 B5 " || hiormmacro == "FC 03 B3 ")
                {
                    // The pin and state are the fourth and fifth bytes, at character offsets 9 and
                    // 12.
                    int pin = HexToBin(ormmacro.Substring(9, 2));
                    int state = HexToBin(ormmacro.Substring(12, 2));
                    // The pin is found by comparing each combo item's text with the decimal pin
                    // number; if none matches, the pin selection is left as it was.
                    for (int count = 0; count < cboGPIOPin.Items.Count; count++)
                    {
                        if (cboGPIOPin.Items[count].ToString() == pin.ToString())
                        {
                            // Suppression keeps the combo handlers from rebuilding the macro while
                            // the values are only being shown.
                            dontriggergpio = true;
                            cboGPIOPin.SelectedIndex = count;
                            dontriggergpio = false;
                            break;
                        }
                    }
                    dontriggergpio = true;
                    // The state byte is used directly as the combo index, so the state combo must
                    // have at least that many entries.
                    cboGPIOState.SelectedIndex = state;
                    dontriggergpio = false;
                }
            }
            else
            {
                // An empty list clears both combos; a list that is not a GPIO command leaves them
                // unchanged.
                dontriggergpio = true;
                cboGPIOState.SelectedIndex = -1;
                cboGPIOPin.SelectedIndex = -1;
                dontriggergpio = false;
            }
        }

        /// <summary>
        /// Switching between press and release only changes which list is shown, so both radio
        /// handlers just redraw through ShowMacro.
        /// </summary>
        private void rbGPIOPress_CheckedChanged(object sender, EventArgs e)
        {
            ShowMacro();
        }

        private void rbGPIORelease_CheckedChanged(object sender, EventArgs e)
        {
            ShowMacro();
        }

        /// <summary>
        /// Opens the MIDI inbound panel when it is hidden and closes it when it is shown; the OK
        /// and Cancel buttons call it to close.
        /// </summary>
        private void MIDIInboundToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // While gkh is set the menu item does nothing.
            if (gkh != null) return;

            if (groupBoxMIDI.Visible == false)
            {
                // The dirty flag and all 256 MIDI entries are copied to the save table so
                // btnMIDICancel_Click can roll back edits made in the panel.
                savemidimacrostowrite = midimacrostowrite;
                String printthis = "";
                for (int count = 0; count < 256; count++)
                {
                    SaveMyMacroTableMIDI[count].macroj = MyMacroTableMIDI[count].macroj;
                    SaveMyMacroTableMIDI[count].macroindex = MyMacroTableMIDI[count].macroindex;
                    SaveMyMacroTableMIDI[count].written = MyMacroTableMIDI[count].written;
                    if (MyMacroTableMIDI[count].macroindex != -1)
                    {
                        // Each mapped note is listed as a note-on message: 90 is the MIDI note-on
                        // status for channel 1, the note is shown in hex and xx stands for any
                        // velocity.
                        printthis = printthis + "90 " + BinToHex((byte)count) + " xx = " + MIDIInboundResponse[MyMacroTableMIDI[count].macroindex] + "\n";
                    }
                    // The label is reassigned on every pass, so it ends up showing the full list.
                    lblMIDIList.Text = "List:\n" + printthis;
                }
                groupBox1.Visible = false;
                groupBox13.Visible = false;
                groupBox14.Visible = false;
                groupBoxMIDI.Visible = true;
                RBNone.Checked = false;
                RBQuad.Checked = false;
                // The MIDI panel takes groupBox1's place and size, and its buttons sit where OK
                // and Cancel normally are.
                groupBoxMIDI.Left = groupBox1.Left;
                groupBoxMIDI.Top = groupBox1.Top;
                groupBoxMIDI.Size = groupBox1.Size;
                btnMIDIOK.Location = BtnOK.Location;
                btnMIDICancel.Location = BtnCancel.Location;
                cboMIDIResponse.Width = groupBox1.Width - cboMIDIResponse.Left - 2;
                ShowIconsSingle(currentcid, currentcid);

                // ShowTarget is called only when a control is selected, since currentcid is -1
                // otherwise.
                if (currentcid != -1)
                {
                    ShowTarget(currentcid);
                }
            }
            else
            {
                // Closing clears the current selection so no key stays selected after the MIDI
                // panel is dismissed.
                groupBox1.Visible = true;
                groupBox13.Visible = false;
                groupBox14.Visible = false;
                groupBoxMIDI.Visible = false;
                currentcid = -1;
                currentsc = -1;
                Deselect();
            }
        }

        /// <summary>
        /// Stores the chosen response for the selected note and marks the MIDI table as needing a
        /// write.
        /// </summary>
        private void cboMIDIResponse_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (donttriggermidiresponse) return;
            // The payload label updates on every selection, even when no mapping changes.
            lblMIDIPayload.Text = MIDIInboundPayload[cboMIDIResponse.SelectedIndex];
            int last = cboMIDINote.SelectedIndex;
            if (last != -1)
            {
                // Selecting the response a note already has changes nothing and leaves the dirty
                // flag alone.
                if (MyMacroTableMIDI[last].macroindex != cboMIDIResponse.SelectedIndex)
                {
                    MyMacroTableMIDI[last].macroindex = cboMIDIResponse.SelectedIndex;
                    MyMacroTableMIDI[last].macroj = MIDIInboundResponseMacro[cboMIDIResponse.SelectedIndex];
                    midimacrostowrite = true;
                    String printthis = "";
                    // The rebuilt list only covers notes 0 to 127.
                    for (int count = 0; count < 128; count++)
                    {
                        if (MyMacroTableMIDI[count].macroindex != -1)
                        {
                            printthis = printthis + "90 " + BinToHex((byte)count) + " xx = " + MIDIInboundResponse[MyMacroTableMIDI[count].macroindex] + "\n";
                        }
                        lblMIDIList.Text = "List:\n" + printthis;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the stored response of the chosen note.
        /// </summary>
        private void cboMIDINote_SelectedIndexChanged(object sender, EventArgs e)
        {
            int last = cboMIDINote.SelectedIndex;
            // Index 0 and unmapped (-1) both show response 0, with the handler suppressed so
            // nothing is stored or flagged.
            if (MyMacroTableMIDI[last].macroindex == 0 || MyMacroTableMIDI[last].macroindex == -1)
            {
                donttriggermidiresponse = true;
                cboMIDIResponse.SelectedIndex = 0;
                donttriggermidiresponse = false;
                return;
            }
            // This selection is not suppressed, so the response handler runs; the index already
            // matches the note, so it only updates the payload label.
            cboMIDIResponse.SelectedIndex = MyMacroTableMIDI[last].macroindex;
        }

        /// <summary>
        /// Clicking the label shows or hides the raw MIDI text box and its check box together.
        /// </summary>
        private void label43_Click(object sender, EventArgs e)
        {
            if (txtMIDIRaw.Visible == false)
            {
                txtMIDIRaw.Visible = true;
                chkMIDIRaw.Visible = true;
            }
            else
            {
                txtMIDIRaw.Visible = false;
                chkMIDIRaw.Visible = false;
            }
        }

        /// <summary>
        /// OK keeps the edits; a red menu item marks that there are unwritten MIDI changes.
        /// </summary>
        private void btnMIDIOK_Click(object sender, EventArgs e)
        {
            if (midimacrostowrite)
            {
                MIDIInboundToolStripMenuItem.ForeColor = Color.Red;
            }
            // The panel is visible at this point, so the toggle closes it.
            MIDIInboundToolStripMenuItem_Click(this, null);
        }

        /// <summary>
        /// Cancel restores the dirty flag and all 256 entries from the copy taken when the panel
        /// opened.
        /// </summary>
        private void btnMIDICancel_Click(object sender, EventArgs e)
        {
            midimacrostowrite = savemidimacrostowrite;
            for (int count = 0; count < 256; count++)
            {
                MyMacroTableMIDI[count].macroj = SaveMyMacroTableMIDI[count].macroj;
                MyMacroTableMIDI[count].macroindex = SaveMyMacroTableMIDI[count].macroindex;
                MyMacroTableMIDI[count].written = SaveMyMacroTableMIDI[count].written;
            }
            donttriggermidiresponse = true;
            // The response combo is resynced to the restored mapping under suppression, so the
            // rollback is not recorded as a new edit.
            cboMIDIResponse.SelectedIndex = MyMacroTableMIDI[cboMIDINote.SelectedIndex].macroindex;
            donttriggermidiresponse = false;

            MIDIInboundToolStripMenuItem_Click(this, null);
        }

        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each tab's resize handler keeps its note label flush with the tab's right edge.
        /// </summary>
        private void tabKeys_Resize(object sender, EventArgs e)
        {
            label16.Left = tabKeys.Width - label16.Width;
        }

        private void tabMouse_Resize(object sender, EventArgs e)
        {
            label19.Left = tabMouse.Width - label19.Width;
        }

        private void tabJoy_Resize(object sender, EventArgs e)
        {
            label20.Left = tabJoy.Width - label20.Width;
        }

        private void tabMedia_Resize(object sender, EventArgs e)
        {
            LblRequiresMM.Left = tabMedia.Width - LblRequiresMM.Width;
        }

        private void tabAltCodes_Resize(object sender, EventArgs e)
        {
            label21.Left = tabAltCodes.Width - label21.Width;
        }

        private void tabMIDI_Resize(object sender, EventArgs e)
        {
            LblRequiresMidi.Left = tabMIDI.Width - LblRequiresMidi.Width;
        }

        /// <summary>
        /// The trackball settings form is shown modally, so this handler waits until it closes.
        /// </summary>
        private void btnTrackballSettings_Click(object sender, EventArgs e)
        {
            program.form6.ShowDialog();
        }

        /// <summary>
        /// The button text holds the current mode: "Use Legacy Backlighting" means RGB mode is
        /// active.
        /// </summary>
        private void btnLegacyRGB_Click(object sender, EventArgs e)
        {
            if (btnLegacyRGB.Text == "Use Legacy Backlighting")
            {
                // Confirmation is asked only until the user first answers Yes; after No the
                // question comes back on the next click.
                if (legacyfirstclick)
                {
                    if (MessageBox.Show("Allow X-keys Basic Setup to reset the backlights?", title, MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return;
                    }
                    legacyfirstclick = false;
                }
                // Both banks are switched off before the legacy layout is shown.
                BtnBank1Off_Click(this, null);
                BtnBank2Off_Click(this, null);
                SetLEDGroupbox(false);
                legacybluered = true;
                btnLegacyRGB.Text = "Use RGB Backlighting";
                GetRGBBacklighting();
                ShowBacklightsRGB();
            }
            else
            {
                // Going back to RGB only changes the flag, the text and the layout; no backlight
                // commands are sent here.
                legacybluered = false;
                btnLegacyRGB.Text = "Use Legacy Backlighting";
                SetLEDGroupbox(true);
            }
        }

        /// <summary>
        /// Lays out the backlight group box: false hides the colour controls and moves the bank
        /// controls up, and true shows the colour controls above them.
        /// </summary>
        private void SetLEDGroupbox(bool rgb)
        {
            if (!rgb)
            {
                numericUpDown1.Visible = false;
                numericUpDown2.Visible = false;
                groupBox13.Height = 230;
                lblRGBBlue.Visible = false;
                lblRGBRed.Visible = false;
                lblRGBGreen.Visible = false;
                lblRGBColor.Visible = false;
                lblRGBor.Visible = false;
                lblRGBIntensity.Visible = false;
                txtR.Visible = false;
                txtG.Visible = false;
                txtB.Visible = false;
                cboColor.Visible = false;
                tbRGBInt.Visible = false;
                BtnBank1On.Top = 19;
                BtnBank1Off.Top = 48;
                BtnBank2On.Top = 19;
                BtnBank2Off.Top = 48;
                label22.Top = 87;
                label23.Top = 121;
                numericUpDown1.Top = 85;
                numericUpDown2.Top = 119;
                label24.Top = 87;
                label25.Top = 121;
                label26.Top = 149;
                BtnBLDone.Top = 197;
                btnLegacyRGB.Top = 197;
                // The intensity spinners are hidden at the start and shown again after the move;
                // the RGB branch does not change their visibility.
                numericUpDown1.Visible = true;
                numericUpDown2.Visible = true;
                label22.Text = "Bank 1 Intensity";
                label23.Text = "Bank 2 Intensity";
            }
            else
            {
                // The RGB layout moves every bank control 91 pixels lower than the legacy one (19
                // to 110, 87 to 178, 197 to 288) and grows the box by the same 91, from 230 to
                // 321.
                groupBox13.Height = 321;
                lblRGBColor.Left = 9;
                lblRGBor.Left = 113;
                lblRGBRed.Left = 131;
                lblRGBGreen.Left = 171;
                lblRGBBlue.Left = 211;
                txtR.Left = 131;
                txtG.Left = 171;
                txtB.Left = 211;
                cboColor.Left = 9;
                tbRGBInt.Left = 9;
                lblRGBRed.Top = 19;
                lblRGBGreen.Top = 19;
                lblRGBBlue.Top = 19;
                txtR.Top = 35;
                txtG.Top = 35;
                txtB.Top = 35;
                lblRGBColor.Top = 19;
                lblRGBor.Top = 34;
                cboColor.Top = 34;
                tbRGBInt.Top = 60;
                // The intensity label sits 5 pixels to the right of the trackbar and 5 pixels
                // below its top.
                lblRGBIntensity.Top = tbRGBInt.Top + 5;
                lblRGBIntensity.Left = tbRGBInt.Left + tbRGBInt.Width + 5;
                lblRGBBlue.Visible = true;
                lblRGBRed.Visible = true;
                lblRGBGreen.Visible = true;
                lblRGBColor.Visible = true;
                lblRGBor.Visible = true;
                lblRGBIntensity.Visible = true;
                txtR.Visible = true;
                txtG.Visible = true;
                txtB.Visible = true;
                cboColor.Visible = true;
                tbRGBInt.Visible = true;
                BtnBank1On.Top = 110;
                BtnBank1Off.Top = 139;
                BtnBank2On.Top = 110;
                BtnBank2Off.Top = 139;
                label22.Top = 178;
                label23.Top = 212;
                numericUpDown1.Top = 176;
                numericUpDown2.Top = 210;
                label24.Top = 178;
                label25.Top = 212;
                label26.Top = 240;
                BtnBLDone.Top = 288;
                btnLegacyRGB.Top = 288;
                label22.Text = "Bank 1 Dim Factor";
                label23.Text = "Bank 2 Dim Factor";
            }
        }

        /// <summary>
        /// Fills R, G and B from preset colour indices 0 to 8, which match the full-brightness row
        /// of MyRGBTable; any other index leaves the boxes unchanged.
        /// </summary>
        private void cboColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cboColor.SelectedIndex)
            {
                case 0:
                    txtR.Text = "255";
                    txtG.Text = "0";
                    txtB.Text = "0";
                    break;
                case 1:
                    txtR.Text = "255";
                    txtG.Text = "20";
                    txtB.Text = "0";
                    break;
                case 2:
                    txtR.Text = "255";
                    txtG.Text = "129";
                    txtB.Text = "0";
                    break;
                case 3:
                    txtR.Text = "0";
                    txtG.Text = "255";
                    txtB.Text = "0";
                    break;
                case 4:
                    txtR.Text = "0";
                    txtG.Text = "255";
                    txtB.Text = "129";
                    break;
                case 5:
                    txtR.Text = "0";
                    txtG.Text = "0";
                    txtB.Text = "255";
                    break;
                case 6:
                    txtR.Text = "255";
                    txtG.Text = "8";
                    txtB.Text = "40";
                    break;
                case 7:
                    txtR.Text = "150";
                    txtG.Text = "0";
                    txtB.Text = "255";
                    break;
                case 8:
                    txtR.Text = "255";
                    txtG.Text = "255";
                    txtB.Text = "255";
                    break;
            }
            // A preset always starts at full intensity; dontchangergbint is set only when the
            // trackbar really moves, and it is not cleared here.
            if (tbRGBInt.Value != tbRGBInt.Maximum)
            {
                dontchangergbint = true;
                tbRGBInt.Value = tbRGBInt.Maximum;
            }
        }

        /// <summary>
        /// Fills nine colours in the order of the cboColor presets, each with brightness levels 0
        /// to 9; level 9 is the full preset.
        /// </summary>
        private void FillRGBColorTable()
        {
            //Red
            MyRGBTable[0].red[9] = 255;
            MyRGBTable[0].green[9] = 0;
            MyRGBTable[0].blue[9] = 0;

            // Each lower level is about (level + 1) / 10 of full, rounded: for example 255 × 0.9 =
            // 229.5 gives 230 and 255 × 0.7 = 178.5 gives 178.
            MyRGBTable[0].red[8] = 230;
            MyRGBTable[0].green[8] = 0;
            MyRGBTable[0].blue[8] = 0;

            MyRGBTable[0].red[7] = 204;
            MyRGBTable[0].green[7] = 0;
            MyRGBTable[0].blue[7] = 0;

            MyRGBTable[0].red[6] = 178;
            MyRGBTable[0].green[6] = 0;
            MyRGBTable[0].blue[6] = 0;

            MyRGBTable[0].red[5] = 153;
            MyRGBTable[0].green[5] = 0;
            MyRGBTable[0].blue[5] = 0;

            MyRGBTable[0].red[4] = 128;
            MyRGBTable[0].green[4] = 0;
            MyRGBTable[0].blue[4] = 0;

            MyRGBTable[0].red[3] = 102;
            MyRGBTable[0].green[3] = 0;
            MyRGBTable[0].blue[3] = 0;

            MyRGBTable[0].red[2] = 76;
            MyRGBTable[0].green[2] = 0;
            MyRGBTable[0].blue[2] = 0;

            MyRGBTable[0].red[1] = 51;
            MyRGBTable[0].green[1] = 0;
            MyRGBTable[0].blue[1] = 0;

            // Level 0 is about a tenth of full (25.5 rounded to 26), so even the dimmest level is
            // not off.
            MyRGBTable[0].red[0] = 26;
            MyRGBTable[0].green[0] = 0;
            MyRGBTable[0].blue[0] = 0;

            //Orange
            MyRGBTable[1].red[9] = 255;
            // Orange green drops by exactly 2 per level, from 20 down to 2.
            MyRGBTable[1].green[9] = 20;
            MyRGBTable[1].blue[9] = 0;

            MyRGBTable[1].red[8] = 230;
            MyRGBTable[1].green[8] = 18;
            MyRGBTable[1].blue[8] = 0;

            MyRGBTable[1].red[7] = 204;
            MyRGBTable[1].green[7] = 16;
            MyRGBTable[1].blue[7] = 0;

            MyRGBTable[1].red[6] = 178;
            MyRGBTable[1].green[6] = 14;
            MyRGBTable[1].blue[6] = 0;

            MyRGBTable[1].red[5] = 153;
            MyRGBTable[1].green[5] = 12;
            MyRGBTable[1].blue[5] = 0;

            MyRGBTable[1].red[4] = 128;
            MyRGBTable[1].green[4] = 10;
            MyRGBTable[1].blue[4] = 0;

            MyRGBTable[1].red[3] = 102;
            MyRGBTable[1].green[3] = 8;
            MyRGBTable[1].blue[3] = 0;

            MyRGBTable[1].red[2] = 76;
            MyRGBTable[1].green[2] = 6;
            MyRGBTable[1].blue[2] = 0;

            MyRGBTable[1].red[1] = 51;
            MyRGBTable[1].green[1] = 4;
            MyRGBTable[1].blue[1] = 0;

            MyRGBTable[1].red[0] = 26;
            MyRGBTable[1].green[0] = 2;
            MyRGBTable[1].blue[0] = 0;

            //yellow
            MyRGBTable[2].red[9] = 255;
            // Yellow green scales from 129 the same way, for example 129 × 0.5 = 64.5 gives 64 at
            // level 4.
            MyRGBTable[2].green[9] = 129;
            MyRGBTable[2].blue[9] = 0;

            MyRGBTable[2].red[8] = 230;
            MyRGBTable[2].green[8] = 116;
            MyRGBTable[2].blue[8] = 0;

            MyRGBTable[2].red[7] = 204;
            MyRGBTable[2].green[7] = 103;
            MyRGBTable[2].blue[7] = 0;

            MyRGBTable[2].red[6] = 178;
            MyRGBTable[2].green[6] = 90;
            MyRGBTable[2].blue[6] = 0;

            MyRGBTable[2].red[5] = 153;
            MyRGBTable[2].green[5] = 77;
            MyRGBTable[2].blue[5] = 0;

            MyRGBTable[2].red[4] = 128;
            MyRGBTable[2].green[4] = 64;
            MyRGBTable[2].blue[4] = 0;

            MyRGBTable[2].red[3] = 102;
            MyRGBTable[2].green[3] = 52;
            MyRGBTable[2].blue[3] = 0;

            MyRGBTable[2].red[2] = 76;
            MyRGBTable[2].green[2] = 39;
            MyRGBTable[2].blue[2] = 0;

            MyRGBTable[2].red[1] = 51;
            MyRGBTable[2].green[1] = 26;
            MyRGBTable[2].blue[1] = 0;

            MyRGBTable[2].red[0] = 26;
            MyRGBTable[2].green[0] = 13;
            MyRGBTable[2].blue[0] = 0;

            //Green
            MyRGBTable[3].green[9] = 255;
            // Green and the colours after it set the dominant channel first; the order of
            // assignments does not change the values stored.
            MyRGBTable[3].red[9] = 0;
            MyRGBTable[3].blue[9] = 0;

            MyRGBTable[3].green[8] = 230;
            MyRGBTable[3].red[8] = 0;
            MyRGBTable[3].blue[8] = 0;

            MyRGBTable[3].green[7] = 204;
            MyRGBTable[3].red[7] = 0;
            MyRGBTable[3].blue[7] = 0;

            MyRGBTable[3].green[6] = 178;
            MyRGBTable[3].red[6] = 0;
            MyRGBTable[3].blue[6] = 0;

            MyRGBTable[3].green[5] = 153;
            MyRGBTable[3].red[5] = 0;
            MyRGBTable[3].blue[5] = 0;

            MyRGBTable[3].green[4] = 128;
            MyRGBTable[3].red[4] = 0;
            MyRGBTable[3].blue[4] = 0;

            MyRGBTable[3].green[3] = 102;
            MyRGBTable[3].red[3] = 0;
            MyRGBTable[3].blue[3] = 0;

            MyRGBTable[3].green[2] = 76;
            MyRGBTable[3].red[2] = 0;
            MyRGBTable[3].blue[2] = 0;

            MyRGBTable[3].green[1] = 51;
            MyRGBTable[3].red[1] = 0;
            MyRGBTable[3].blue[1] = 0;

            MyRGBTable[3].green[0] = 26;
            MyRGBTable[3].red[0] = 0;
            MyRGBTable[3].blue[0] = 0;

            //turquoise
            MyRGBTable[4].green[9] = 255;
            // The turquoise blue channel uses the same steps as the yellow green channel, from 129
            // down to 13.
            MyRGBTable[4].blue[9] = 129;
            MyRGBTable[4].red[9] = 0;

            MyRGBTable[4].green[8] = 230;
            MyRGBTable[4].blue[8] = 116;
            MyRGBTable[4].red[8] = 0;

            MyRGBTable[4].green[7] = 204;
            MyRGBTable[4].blue[7] = 103;
            MyRGBTable[4].red[7] = 0;

            MyRGBTable[4].green[6] = 178;
            MyRGBTable[4].blue[6] = 90;
            MyRGBTable[4].red[6] = 0;

            MyRGBTable[4].green[5] = 153;
            MyRGBTable[4].blue[5] = 77;
            MyRGBTable[4].red[5] = 0;

            MyRGBTable[4].green[4] = 128;
            MyRGBTable[4].blue[4] = 64;
            MyRGBTable[4].red[4] = 0;

            MyRGBTable[4].green[3] = 102;
            MyRGBTable[4].blue[3] = 52;
            MyRGBTable[4].red[3] = 0;

            MyRGBTable[4].green[2] = 76;
            MyRGBTable[4].blue[2] = 39;
            MyRGBTable[4].red[2] = 0;

            MyRGBTable[4].green[1] = 51;
            MyRGBTable[4].blue[1] = 26;
            MyRGBTable[4].red[1] = 0;

            MyRGBTable[4].green[0] = 26;
            MyRGBTable[4].blue[0] = 13;
            MyRGBTable[4].red[0] = 0;

            //Blue
            MyRGBTable[5].blue[9] = 255;
            MyRGBTable[5].red[9] = 0;
            MyRGBTable[5].green[9] = 0;

            MyRGBTable[5].blue[8] = 230;
            MyRGBTable[5].red[8] = 0;
            MyRGBTable[5].green[8] = 0;

            MyRGBTable[5].blue[7] = 204;
            MyRGBTable[5].red[7] = 0;
            MyRGBTable[5].green[7] = 0;

            MyRGBTable[5].blue[6] = 178;
            MyRGBTable[5].red[6] = 0;
            MyRGBTable[5].green[6] = 0;

            MyRGBTable[5].blue[5] = 153;
            MyRGBTable[5].red[5] = 0;
            MyRGBTable[5].green[5] = 0;

            MyRGBTable[5].blue[4] = 128;
            MyRGBTable[5].red[4] = 0;
            MyRGBTable[5].green[4] = 0;

            MyRGBTable[5].blue[3] = 102;
            MyRGBTable[5].red[3] = 0;
            MyRGBTable[5].green[3] = 0;

            MyRGBTable[5].blue[2] = 76;
            MyRGBTable[5].red[2] = 0;
            MyRGBTable[5].green[2] = 0;

            MyRGBTable[5].blue[1] = 51;
            MyRGBTable[5].red[1] = 0;
            MyRGBTable[5].green[1] = 0;

            MyRGBTable[5].blue[0] = 26;
            MyRGBTable[5].red[0] = 0;
            MyRGBTable[5].green[0] = 0;

            //Magenta
            MyRGBTable[6].red[9] = 255;
            // The small magenta green values round to repeats, such as 6 at levels 7 and 6 and 2
            // at levels 2 and 1.
            MyRGBTable[6].green[9] = 8;
            MyRGBTable[6].blue[9] = 40;

            MyRGBTable[6].red[8] = 230;
            MyRGBTable[6].green[8] = 7;
            MyRGBTable[6].blue[8] = 36;

            MyRGBTable[6].red[7] = 204;
            MyRGBTable[6].green[7] = 6;
            MyRGBTable[6].blue[7] = 32;

            MyRGBTable[6].red[6] = 178;
            MyRGBTable[6].green[6] = 6;
            MyRGBTable[6].blue[6] = 28;

            MyRGBTable[6].red[5] = 153;
            MyRGBTable[6].green[5] = 5;
            MyRGBTable[6].blue[5] = 24;

            MyRGBTable[6].red[4] = 128;
            MyRGBTable[6].green[4] = 4;
            MyRGBTable[6].blue[4] = 20;

            MyRGBTable[6].red[3] = 102;
            MyRGBTable[6].green[3] = 3;
            MyRGBTable[6].blue[3] = 16;

            MyRGBTable[6].red[2] = 76;
            MyRGBTable[6].green[2] = 2;
            MyRGBTable[6].blue[2] = 12;

            MyRGBTable[6].red[1] = 51;
            MyRGBTable[6].green[1] = 2;
            MyRGBTable[6].blue[1] = 8;

            MyRGBTable[6].red[0] = 26;
            MyRGBTable[6].green[0] = 1;
            MyRGBTable[6].blue[0] = 4;

            //Purple
            MyRGBTable[7].blue[9] = 255;
            // Purple red falls by 15 per level, from 150 down to 15.
            MyRGBTable[7].red[9] = 150;
            MyRGBTable[7].green[9] = 0;

            MyRGBTable[7].blue[8] = 230;
            MyRGBTable[7].red[8] = 135;
            MyRGBTable[7].green[8] = 0;

            MyRGBTable[7].blue[7] = 204;
            MyRGBTable[7].red[7] = 120;
            MyRGBTable[7].green[7] = 0;

            MyRGBTable[7].blue[6] = 178;
            MyRGBTable[7].red[6] = 105;
            MyRGBTable[7].green[6] = 0;

            MyRGBTable[7].blue[5] = 153;
            MyRGBTable[7].red[5] = 90;
            MyRGBTable[7].green[5] = 0;

            MyRGBTable[7].blue[4] = 128;
            MyRGBTable[7].red[4] = 75;
            MyRGBTable[7].green[4] = 0;

            MyRGBTable[7].blue[3] = 102;
            MyRGBTable[7].red[3] = 60;
            MyRGBTable[7].green[3] = 0;

            MyRGBTable[7].blue[2] = 76;
            MyRGBTable[7].red[2] = 45;
            MyRGBTable[7].green[2] = 0;

            MyRGBTable[7].blue[1] = 51;
            MyRGBTable[7].red[1] = 30;
            MyRGBTable[7].green[1] = 0;

            MyRGBTable[7].blue[0] = 26;
            MyRGBTable[7].red[0] = 15;
            MyRGBTable[7].green[0] = 0;

            //White
            MyRGBTable[8].red[9] = 255;
            // White sets all three channels to the same scaled value at every level.
            MyRGBTable[8].green[9] = 255;
            MyRGBTable[8].blue[9] = 255;

            MyRGBTable[8].red[8] = 230;
            MyRGBTable[8].green[8] = 230;
            MyRGBTable[8].blue[8] = 230;

            MyRGBTable[8].red[7] = 204;
            MyRGBTable[8].green[7] = 204;
            MyRGBTable[8].blue[7] = 204;

            MyRGBTable[8].red[6] = 178;
            MyRGBTable[8].green[6] = 178;
            MyRGBTable[8].blue[6] = 178;

            MyRGBTable[8].red[5] = 153;
            MyRGBTable[8].green[5] = 153;
            MyRGBTable[8].blue[5] = 153;

            MyRGBTable[8].red[4] = 128;
            MyRGBTable[8].green[4] = 128;
            MyRGBTable[8].blue[4] = 128;

            MyRGBTable[8].red[3] = 102;
            MyRGBTable[8].green[3] = 102;
            MyRGBTable[8].blue[3] = 102;

            MyRGBTable[8].red[2] = 76;
            MyRGBTable[8].green[2] = 76;
            MyRGBTable[8].blue[2] = 76;

            MyRGBTable[8].red[1] = 51;
            MyRGBTable[8].green[1] = 51;
            MyRGBTable[8].blue[1] = 51;

            MyRGBTable[8].red[0] = 26;
            MyRGBTable[8].green[0] = 26;
            MyRGBTable[8].blue[0] = 26;
        }
    }
}
