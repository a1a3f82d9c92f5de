/*
 * Handles the main form's events for recording keystrokes into macros, for adding or removing an
 * RS-232 line ending, and for LCD text. In the non-separated mode, the key-down and key-up hook
 * handlers turn each scancode into hex tokens and add them to hidcodespress or hidcodesrelease,
 * kept index-aligned with the matching keystrokes list box at selectedline. They count the added
 * tokens in presscnt or releasecnt and then let FillMacro rebuild the macro. A macro in
 * MyMacroTable is a space-separated hex string that starts with a press count and a release count.
 * The fill-all and line-ending handlers rewrite these counts whenever they change the tokens. The
 * LCD text boxes store each edited line in the current key's entry and send it to the selected
 * device at once through WriteLCD, and AddCEMacro builds the same write as macro tokens.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using System.Media;
using Microsoft.Win32;
using PIEHid32Net;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        private void fillAllKeysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Does nothing without a device type, since devtype indexes MyCoordsTable below.
            if (devtype == -1) return;
            if (MessageBox.Show("All keys will be programmed with a macro which is their button number.  Current programming will be overwritten, large keys will be removed.  Do you wish to continue?", title,
            MessageBoxButtons.YesNo, MessageBoxIcon.None,
            MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No) return;
            // Runs the New menu handler before filling, so every entry whose scancode has no
            // control id (-1) is left as that handler sets it.
            newToolStripMenuItem_Click(this, null);
            // Entry i is used for decimal digit i of a control id. Each entry has the shape the
            // recorder produces for one key: a code as on key-down, then FE and the same code as
            // on key-up.
            List<string> numbertobytes = new List<string>();
            numbertobytes.Add("27 FE 27 ");
            numbertobytes.Add("1E FE 1E ");
            numbertobytes.Add("1F FE 1F ");
            numbertobytes.Add("20 FE 20 ");
            numbertobytes.Add("21 FE 21 ");
            numbertobytes.Add("22 FE 22 ");
            numbertobytes.Add("23 FE 23 ");
            numbertobytes.Add("24 FE 24 ");
            numbertobytes.Add("25 FE 25 ");
            numbertobytes.Add("26 FE 26 ");
            // Walks every scancode slot of the device type and programs only those that map to a
            // control id.
            for (int k = 0; k < MAX_SC; k++)
            {
                int cid = MyCoordsTable[devtype].sctocid[k];
                if (cid != -1)
                {
                    string digits = cid.ToString();
                    // cnt starts as the digit count. With three tokens per digit, 3 * cnt becomes
                    // the press token count written as the macro's first token.
                    int cnt = digits.Count();
                    string bytes = "";
                    while (digits != "")
                    {
                        // Takes the leading digit, appends its token triple and drops the digit.
                        // For id 12 this builds "1E FE 1E 1F FE 1F".
                        int thisnumber = Convert.ToInt16(digits.Substring(0, 1));
                        bytes += numbertobytes[thisnumber];
                        digits = digits.Remove(0, 1);
                    }
                    string resetlayer = "";
                    // Slots at or past layer2offset get one more token triple at the end, and cnt
                    // grows by one so the press count still covers it.
                    if (k >= MyCoordsTable[devtype].layer2offset)
                    {
                        resetlayer = " 15 FE 15";
                        cnt++;
                    }
                    MyMacroTable[k].description = cid.ToString();
                    // Press count, a release count of 00, then the press tokens. For id 12 on
                    // layer 2 the result is "09 00 1E FE 1E 1F FE 1F 15 FE 15" (3 × 3 = 9 tokens).
                    MyMacroTable[k].macroj = BinToHex((byte)(3 * cnt)) + " 00 " + bytes.Trim() + resetlayer;
                    // Copies the built macro to macrojraw, sets macrotype 0 and blanks written for
                    // each filled slot.
                    MyMacroTable[k].macrojraw = MyMacroTable[k].macroj;
                    MyMacroTable[k].macrotype = 0;
                    MyMacroTable[k].written = "";
                }
            }
            // Redraws all key icons, then refreshes the target panel only if a control is
            // selected.
            ShowIcons();
            if (currentcid != -1) ShowTarget(currentcid);
        }

        /// <summary>
        /// Only the radio button that became checked reacts. An existing RS-232 macro (type 800) is
        /// parsed back into the editor, and any other type starts with an empty ASCII box.
        /// </summary>
        private void RBRS232Press_CheckedChanged(object sender, EventArgs e)
        {
            if (RBRS232Press.Checked)
            {
                if (MyMacroTable[currentsc].macrotype == 800)
                {
                    ParseRS232(MyMacroTable[currentsc].macroj);
                }
                else
                {
                    txtRS232Ascii.Text = "";
                    //don't save it yet, when they type it will be saved 
                }
            }
        }

        /// <summary>
        /// Mirrors the press handler for the release side: it reparses a type 800 macro or else
        /// empties the text box.
        /// </summary>
        private void RBRS232Release_CheckedChanged(object sender, EventArgs e)
        {
            if (RBRS232Release.Checked)
            {
                if (MyMacroTable[currentsc].macrotype == 800)
                {
                    ParseRS232(MyMacroTable[currentsc].macroj);
                }
                else
                {
                    txtRS232Ascii.Text = "";
                    //don't save it yet, when they type it will be saved 
                }
            }
        }

        /// <summary>
        /// Adds or removes a trailing 0A 0D on the press or release part of the current RS-232
        /// macro, depending on which radio button is checked.
        /// </summary>
        private void ChkNLCR_CheckedChanged(object sender, EventArgs e)
        {
            // When rs232lfcr is set, this one change is skipped and the flag is cleared, so a
            // Checked change made while the flag is up leaves the macro alone.
            if (rs232lfcr == true)
            {
                rs232lfcr = false;
                return;
            }
            // Only RS-232 macros (type 800) are edited, and other types ignore the checkbox.
            if (MyMacroTable[currentsc].macrotype == 800)
            {
                // The macro is split into its press token count p, release token count b and the
                // two token runs, and it is rebuilt from these at the end.
                int p = GetMakeCount(MyMacroTable[currentsc].macroj);
                int b = GetBreakCount(MyMacroTable[currentsc].macroj);
                string make1 = GetPressMacro(p, b, MyMacroTable[currentsc].macroj).ToUpper();
                string release1 = GetReleaseMacro(b, MyMacroTable[currentsc].macroj).ToUpper();


                if (ChkNLCR.Checked == true)
                {
                    if (RBRS232Press.Checked == true)
                    {
                        // Appends only when the part is non-empty and has no 0A 0D anywhere, so
                        // toggling on twice does not add a second pair.
                        if ((p > 0) && (make1.IndexOf("0A 0D") == -1))
                        {
                            make1 += " 0A 0D";
                            p += 2;
                            // The second and fourth tokens of the part are rewritten as the new
                            // count minus 2 and minus 4, the number of tokens after them. Going
                            // from p = 9 to 11 sets them to 09 and 07.
                            make1 = make1.Remove(3, 2).Insert(3, BinToHex((byte)(p - 2)));
                            make1 = make1.Remove(9, 2).Insert(9, BinToHex((byte)(p - 4)));
                        }
                    }
                    else
                    {
                        if ((b > 0) && (release1.IndexOf("0A 0D") == -1))
                        {
                            release1 += " 0A 0D";
                            b += 2;
                            release1 = release1.Remove(3, 2).Insert(3, BinToHex((byte)(b - 2)));
                            release1 = release1.Remove(9, 2).Insert(9, BinToHex((byte)(b - 4)));
                        }
                    }
                }
                else
                {
                    if (RBRS232Press.Checked == true)
                    {
                        // Removes only a 0A 0D at the very end. The Length > 4 test keeps
                        // Substring from reading before the start of a short string.
                        if ((p > 0) && (make1.Length > 4) && (make1.Substring(make1.Length - 5, 5) == "0A 0D"))
                        {
                            make1 = make1.Substring(0, make1.Length - 5);
                            make1 = make1.Trim();
                            p -= 2;
                            // After dropping two tokens the same header tokens are recomputed.
                            // Going from p = 11 back to 9 restores 09 and 07.
                            make1 = make1.Remove(3, 2).Insert(3, BinToHex((byte)(p - 2)));
                            make1 = make1.Remove(9, 2).Insert(9, BinToHex((byte)(p - 4)));
                        }
                    }
                    else
                    {
                        if ((b > 0) && (release1.Length > 4) && (release1.Substring(release1.Length - 5, 5) == "0A 0D"))
                        {
                            release1 = release1.Substring(0, release1.Length - 5);
                            release1 = release1.Trim();
                            b -= 2;
                            release1 = release1.Remove(3, 2).Insert(3, BinToHex((byte)(b - 2)));
                            release1 = release1.Remove(9, 2).Insert(9, BinToHex((byte)(b - 4)));
                        }
                    }
                }
                // Reassembles the macro as press count, release count, press tokens and release
                // tokens, using the updated p and b.
                MyMacroTable[currentsc].macroj = BinToHex((byte)p) + " " + BinToHex((byte)b) + " " + make1 + " " + release1;
                MyMacroTable[currentsc].macroj = MyMacroTable[currentsc].macroj.Replace("  ", " ").Trim();  // an empty part: one space
                // Only the current control's icon is redrawn.
                ShowIconsSingle(currentcid, currentcid);
            }
        }

        /// <summary>
        /// Only sets the status bar text. The macro table and device are not touched.
        /// </summary>
        private void BtnClear1_Click(object sender, EventArgs e)
        {
            toolStripStatusLabel1.Text = "Device Locked";
        }

        /// <summary>
        /// Runs once when the form is first shown and reports a locked device or a device in KVM
        /// mode.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            if (GoAwayLocked == true)
            {
                SetToolStrip("Device Locked");
            }
            if (kvmdevice == true)
            {
                MessageBox.Show("KVM device connected. Programming is unavailable in this mode. To exit KVM mode select Device Information from the Tools menu and click Exit KVM Mode.", "Device in KVM Mode", MessageBoxButtons.OK); ;
            }
        }

        private void ChkBlocker_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void gkh_LorvarioKeyDown(object sender, System.Windows.Forms.KeyEventArgs e, int scancode, int flags, int dwExtraInfo)
        {
            // A thistime of -1 means no delay entry goes in before this key. An empty timevalue
            // goes with it.
            int thistime = -1;
            string timevalue = "";
            //right ctrl = 197
            if ((scancode == 69) && (flags == 16))
            {
                scancode = 197;
            }
            int keyvalue = (int)e.KeyCode;
            if (keyvalue == 44)
            {
                scancode = 183; //Print Screen 183
            }
            else if (keyvalue == 19)
            {
                scancode = 69;  //Pause
            }
            int lookupnumber = scancode;

            // Codes above 255 are folded down by 128. If a code is still out of range or has no
            // HID mapping, the key beeps and is not recorded. For example, 300 becomes 172, and it
            // is kept only if scantohid[172] is non-zero.
            if ((lookupnumber > 255))
            {
                lookupnumber = lookupnumber - 128;
                if ((lookupnumber > 255) || (scantohid[lookupnumber] == 0))
                {
                    SystemSounds.Beep.Play();
                    return;
                }
            }
            // A delay entry is considered only when this key differs from the last key-down, so
            // auto-repeat of a held key inserts no delays.
            if (lastcodetd != keyvalue)
            {
                if ((chkTimeDelay.Checked == true) && (first == 1))
                {
                    // interval is clamped to 1..255 so it fits in one byte. It is shown in tens of
                    // milliseconds, so 37 displays as "370 [msec]" and is stored as FD followed by
                    // the byte 37.
                    if (interval > 255) interval = 255;
                    if (interval == 0) interval = 1;
                    timevalue = (interval * 10).ToString() + " [msec]";
                    thistime = interval;
                }
                // The interval restarts for every new key, and first = 1 makes later keys eligible
                // for a delay entry.
                interval = 0;
                first = 1;
            }
            lastcodetd = keyvalue;
            string printout = scantochar[lookupnumber];
            // Marks the key as handled, even for a repeat that adds nothing.
            e.Handled = true;
            // Auto-repeat key-downs of the same key are dropped here. Key-up resets lastcode to -1
            // so the next press records.
            if (lastcode != keyvalue)
            {
                printout = printout + " ↓"; ;

                int listboxnumber = 0;
                int otherlistboxnumber = 1;
                // In the non-separated mode, list box 0 holds press entries and list box 1 holds
                // release entries, and the radio buttons choose which one records.
                if (ChkSeparation.Checked == false)
                {
                    if (RdRelease.Checked == true)
                    {
                        listboxnumber = 1;
                        otherlistboxnumber = 0;
                        // Each recorded key-down code counts as one token, and a delay entry (FD
                        // plus a byte) counts as two.
                        releasecnt++;
                        // Appends when nothing is selected or the last line is selected. The HID
                        // list and the list box grow together and selectedline moves to the new
                        // last line.
                        if ((selectedline == -1) || (selectedline == (keystrokes[listboxnumber].Items.Count - 1)))
                        {
                            if (thistime != -1)
                            {
                                hidcodesrelease.Add("FD " + BinToHex((byte)thistime));
                                releasecnt += 2;
                                keystrokes[listboxnumber].Items.Add(timevalue);
                                selectedline++;
                            }
                            hidcodesrelease.Add(BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Add(printout);
                            keystrokes[listboxnumber].TopIndex = keystrokes[listboxnumber].Items.Count - 1;
                            selectedline++;
                        }
                        else if (selectedline > keystrokes[listboxnumber].Items.Count)
                        {
                            if (thistime != -1)
                            {
                                hidcodesrelease.Add("FD " + BinToHex((byte)thistime));
                                releasecnt += 2;
                                keystrokes[listboxnumber].Items.Add(timevalue);
                                selectedline++;
                            }
                            hidcodesrelease.Add(BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Add(printout);
                            keystrokes[listboxnumber].TopIndex = keystrokes[listboxnumber].Items.Count - 1;
                            selectedline++;
                        }
                        else
                        {
                            if (thistime != -1)
                            {
                                hidcodesrelease.Insert(selectedline, "FD " + BinToHex((byte)thistime));
                                releasecnt += 2;
                                keystrokes[listboxnumber].Items.Insert(selectedline, timevalue);
                                selectedline++;
                            }
                            hidcodesrelease.Insert(selectedline, BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Insert(selectedline, printout);
                            keystrokes[listboxnumber].TopIndex = keystrokes[listboxnumber].Items.Count - 1;
                            selectedline++;
                            // lbnochange stays raised for the rest of this call after an insert
                            // and is lowered at the end.
                            lbnochange = true;
                        }
                    }
                    else
                    {
                        presscnt++;
                        if ((selectedline == -1) || (selectedline == (keystrokes[listboxnumber].Items.Count - 1)))
                        {
                            if (thistime != -1)
                            {
                                hidcodespress.Add("FD " + BinToHex((byte)thistime));
                                presscnt += 2;
                                keystrokes[listboxnumber].Items.Add(timevalue);
                                selectedline++;
                            }
                            hidcodespress.Add(BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Add(printout);
                            keystrokes[listboxnumber].TopIndex = keystrokes[listboxnumber].Items.Count - 1;
                            selectedline++;
                        }
                        else if (selectedline > keystrokes[listboxnumber].Items.Count)
                        {
                            if (thistime != -1)
                            {
                                hidcodespress.Add("FD " + BinToHex((byte)thistime));
                                presscnt += 2;
                                keystrokes[listboxnumber].Items.Add(timevalue);
                                selectedline++;
                            }
                            hidcodespress.Add(BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Add(printout);
                            keystrokes[listboxnumber].TopIndex = keystrokes[listboxnumber].Items.Count - 1;
                            selectedline++;
                        }
                        else
                        {
                            if (thistime != -1)
                            {
                                hidcodespress.Insert(selectedline, "FD " + BinToHex((byte)thistime));
                                presscnt += 2;
                                keystrokes[listboxnumber].Items.Insert(selectedline, timevalue);
                                selectedline++;
                            }
                            hidcodespress.Insert(selectedline, BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Insert(selectedline, printout);
                            selectedline++;
                            lbnochange = true;
                        }
                    }
                    // Clears the selection in the list box not being recorded, records which list
                    // is active, and rebuilds the macro from the code lists.
                    keystrokes[otherlistboxnumber].SelectedIndex = -1;
                    selectedlistbox = listboxnumber;
                    FillMacro();
                }
                else
                {
                    // In the separated mode every code goes into hidcodespress at selectedline
                    // between Combine and Separate. Nothing is sent to a list box directly, and
                    // LoadHidCodesToListBox redraws the lists afterwards.
                    Combine();
                    presscnt++;
                    // An empty selection inserts at the start of the list.
                    if (selectedline == -1) selectedline = 0;
                    if (thistime != -1)
                    {
                        hidcodespress.Insert(selectedline, "FD " + BinToHex((byte)thistime));
                        presscnt += 2;
                        selectedline++;
                    }
                    hidcodespress.Insert(selectedline, BinToHex(scantohid[lookupnumber]));
                    selectedline++;
                    lbnochange = true;
                    Separate();
                    FillMacro();
                    LoadHidCodesToListBox();
                }
            }
            // Remembering the key here is what makes the repeat check above skip auto-repeat.
            lastcode = keyvalue;
            lbnochange = false;
        }

        /// <summary>
        /// Records a key release as FE plus the HID code, following the same append or insert rules
        /// as key-down.
        /// </summary>
        private void gkh_LorvarioKeyUp(object sender, System.Windows.Forms.KeyEventArgs e, int scancode, int flags, int dwExtraInfo)
        {
            int thistime = -1;
            string timevalue = "";
            // The right-Ctrl remap checks flags 144 here, where key-down checks 16.
            if ((scancode == 69) && (flags == 144))
            {
                scancode = 197;
            }
            int keyvalue = (int)e.KeyCode;
            if (keyvalue == 44)
            {
                scancode = 183; //printscreen
            }
            else if (keyvalue == 19)
            {
                scancode = 69; //pause
            }
            int lookupnumber = scancode;

            // Codes outside the table are dropped silently here, while key-down beeps for them.
            if ((lookupnumber > 255))
            {
                lookupnumber = lookupnumber - 128;
                if ((lookupnumber > 255) || (scantohid[lookupnumber] == 0))
                {
                    return;
                }
            }

            string printout = scantochar[lookupnumber];
            e.Handled = true;
            printout = printout + " ↑"; ;
            {
                // Unlike key-down, every key-up is eligible for a delay entry, whether or not it
                // matches the last key.
                if ((chkTimeDelay.Checked == true) && (first == 1))
                {
                    if (interval > 255) interval = 255;
                    if (interval == 0) interval = 1;
                    timevalue = (interval * 10).ToString() + " [msec]";
                    thistime = interval;
                }
                interval = 0;
                first = 1;
                // Clearing lastcodetd makes the next key-down count as a new key for delay
                // purposes, even if it is the same key.
                lastcodetd = -1;
                int listboxnumber = 0;
                int otherlistboxnumber = 1;
                if (ChkSeparation.Checked == false)
                {
                    if (RdRelease.Checked == true)
                    {
                        listboxnumber = 1;
                        otherlistboxnumber = 0;
                        // Each FE-prefixed release entry counts as two tokens, and a delay adds
                        // two more.
                        releasecnt += 2;
                        // Appends when nothing is selected or the last line is selected, keeping
                        // the HID list and the list box in step.
                        if ((selectedline == -1) || (selectedline == (keystrokes[listboxnumber].Items.Count - 1)))
                        {
                            if (thistime != -1)
                            {
                                hidcodesrelease.Add("FD " + BinToHex((byte)thistime));
                                releasecnt += 2;
                                keystrokes[listboxnumber].Items.Add(timevalue);
                                selectedline++;
                            }
                            hidcodesrelease.Add("FE " + BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Add(printout);
                            keystrokes[listboxnumber].TopIndex = keystrokes[listboxnumber].Items.Count - 1;
                            selectedline++;
                        }
                        else if (selectedline > keystrokes[listboxnumber].Items.Count)
                        {
                            if (thistime != -1)
                            {
                                hidcodesrelease.Add("FD " + BinToHex((byte)thistime));
                                releasecnt += 2;
                                keystrokes[listboxnumber].Items.Add(timevalue);
                                selectedline++;
                            }
                            hidcodesrelease.Add("FE " + BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Add(printout);
                            keystrokes[listboxnumber].TopIndex = keystrokes[listboxnumber].Items.Count - 1;
                            selectedline++;
                        }
                        else
                        {
                            if (thistime != -1)
                            {
                                hidcodesrelease.Insert(selectedline, "FD " + BinToHex((byte)thistime));
                                releasecnt += 2; ;
                                keystrokes[listboxnumber].Items.Insert(selectedline, timevalue);
                                selectedline++;
                            }
                            hidcodesrelease.Insert(selectedline, "FE " + BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Insert(selectedline, printout);
                            keystrokes[listboxnumber].TopIndex = keystrokes[listboxnumber].Items.Count - 1;
                            selectedline++;
                            lbnochange = true;
                        }
                    }
                    else
                    {
                        presscnt += 2;
                        if ((selectedline == -1) || (selectedline == (keystrokes[listboxnumber].Items.Count - 1)))
                        {
                            if (thistime != -1)
                            {
                                hidcodespress.Add("FD " + BinToHex((byte)thistime));
                                presscnt += 2;
                                keystrokes[listboxnumber].Items.Add(timevalue);
                                selectedline++;
                            }
                            hidcodespress.Add("FE " + BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Add(printout);
                            keystrokes[listboxnumber].TopIndex = keystrokes[listboxnumber].Items.Count - 1;
                            selectedline++;
                        }
                        else if (selectedline > keystrokes[listboxnumber].Items.Count)
                        {
                            if (thistime != -1)
                            {
                                hidcodespress.Add("FD " + BinToHex((byte)thistime));
                                presscnt += 2;
                                keystrokes[listboxnumber].Items.Add(timevalue);
                                selectedline++;
                            }
                            hidcodespress.Add("FE " + BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Add(printout);
                            keystrokes[listboxnumber].TopIndex = keystrokes[listboxnumber].Items.Count - 1;
                            selectedline++;
                        }
                        else
                        {
                            if (thistime != -1)
                            {
                                hidcodespress.Insert(selectedline, "FD " + BinToHex((byte)thistime));
                                presscnt += 2;
                                keystrokes[listboxnumber].Items.Insert(selectedline, timevalue);
                                selectedline++;
                            }
                            hidcodespress.Insert(selectedline, "FE " + BinToHex(scantohid[lookupnumber]));
                            keystrokes[listboxnumber].Items.Insert(selectedline, printout);
                            keystrokes[listboxnumber].TopIndex = keystrokes[listboxnumber].Items.Count - 1;
                            selectedline++;
                            lbnochange = true;
                        }
                    }
                    keystrokes[otherlistboxnumber].SelectedIndex = -1;
                    selectedlistbox = listboxnumber;
                    FillMacro();
                }
                else
                {
                    // Separated mode: inserts into hidcodespress between Combine and Separate,
                    // then redraws the lists from the codes.
                    Combine();
                    presscnt += 2;
                    if (selectedline == -1) selectedline = 0;
                    if (thistime != -1)
                    {
                        hidcodespress.Insert(selectedline, "FD " + BinToHex((byte)thistime));
                        presscnt += 2;
                        selectedline++;
                    }
                    hidcodespress.Insert(selectedline, "FE " + BinToHex(scantohid[lookupnumber]));
                    selectedline++;
                    lbnochange = true;
                    Separate();
                    FillMacro();
                    LoadHidCodesToListBox();
                }
            }
            // Resetting lastcode lets the next key-down of the same key be recorded.
            lastcode = -1;
            lbnochange = false;
        }

        private void LblInstruction_Click(object sender, EventArgs e)
        {

        }

        private void BtnTimeDelay_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void BtnDelete_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void lCDToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void btnLCDReturn_Click(object sender, EventArgs e)
        {
        }

        private void btnLCDCancel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// dontchange blocks the nested TextChanged event raised when this handler rewrites the
        /// box's own text.
        /// </summary>
        private void txtLine1_TextChanged(object sender, EventArgs e)
        {
            if (dontchange == true) return;
            string mbuild = "";
            if (rdLCDPress.Checked == true)
            {
                // Bullets shown in the box are stored as real spaces, so the stored text holds
                // only what the LCD should show.
                MyMacroTable[currentsc].LCDline1press = txtLine1.Text.Replace("\x2022", " ");
                mbuild = MyMacroTable[currentsc].LCDline1press;
                // Every space is swapped for a bullet, one character for another, so the saved
                // caret position is still valid after Text is replaced.
                int pos = txtLine1.SelectionStart;
                dontchange = true;
                txtLine1.Text = txtLine1.Text.Replace(" ", "\x2022");
                txtLine1.SelectionStart = pos; txtLine1.SelectionLength = 0;
                dontchange = false;
            }
            else
            {
                MyMacroTable[currentsc].LCDline1release = txtLine1.Text.Replace("\x2022", " ");
                mbuild = MyMacroTable[currentsc].LCDline1release;
                int pos = txtLine1.SelectionStart;
                dontchange = true;
                txtLine1.Text = txtLine1.Text.Replace(" ", "\x2022");
                txtLine1.SelectionStart = pos; txtLine1.SelectionLength = 0;
                dontchange = false;
            }
            // Typing keeps the chosen special function only for these four LCD modes, and any
            // other mode resets it to 0.
            if ((rdLCDBackspace.Checked == true) ||
                (rdLCDClearBuffer.Checked == true) ||
                (rdLCDSaveToBuffer.Checked == true) ||
                (rdLCDSendBuffer.Checked == true))
            {
                //don't change button if typing
            }
            else
            {
                MyMacroTable[currentsc].LCDSpecialFunction = 0;
            }
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);
            WriteLCD(0, mbuild);
        }

        private void txtLine2_TextChanged(object sender, EventArgs e)
        {
            if (dontchange == true) return;
            string mbuild = "";
            if (rdLCDPress.Checked == true)
            {
                MyMacroTable[currentsc].LCDline2press = txtLine2.Text.Replace("\x2022", " ");
                mbuild = MyMacroTable[currentsc].LCDline2press;
                int pos = txtLine2.SelectionStart;
                dontchange = true;
                txtLine2.Text = txtLine2.Text.Replace(" ", "\x2022");
                txtLine2.SelectionStart = pos; txtLine2.SelectionLength = 0;
                dontchange = false;
            }
            else
            {
                MyMacroTable[currentsc].LCDline2release = txtLine2.Text.Replace("\x2022", " ");
                mbuild = MyMacroTable[currentsc].LCDline2release;
                int pos = txtLine2.SelectionStart;
                dontchange = true;
                txtLine2.Text = txtLine2.Text.Replace(" ", "\x2022");
                txtLine2.SelectionStart = pos; txtLine2.SelectionLength = 0;
                dontchange = false;
            }
            if ((rdLCDBackspace.Checked == true) ||
                (rdLCDClearBuffer.Checked == true) ||
                (rdLCDSaveToBuffer.Checked == true) ||
                (rdLCDSendBuffer.Checked == true))
            {
                //don't change button if typing
            }
            else
            {
                MyMacroTable[currentsc].LCDSpecialFunction = 0;
            }
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);
            WriteLCD(1, mbuild);
        }

        /// <summary>
        /// Builds an output report in the shared wData buffer and sends it only when a device is
        /// selected.
        /// </summary>
        private void WriteLCD(int line, string thistext)
        {
            if (selecteddevice != -1)
            {
                // The report is first padded with byte 32 up to the device's write length, so any
                // positions past the text keep that value.
                for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                {
                    wData[j] = 32;
                }
                // Byte 0 is 0, byte 1 is the command, byte 2 is the line number, byte 3 is 1, and
                // the text starts at byte 4.
                wData[0] = 0;
                wData[1] = 206; //CE - write LCD text
                wData[2] = (byte)line;
                wData[3] = 1;
                for (int k = 0; k < thistext.Length; k++)
                {
                    // Each character is cast to a byte, so only its low 8 bits are sent.
                    wData[k + 4] = (byte)thistext[k];
                }
                int result = 404;
                // The write is repeated for as long as WriteData returns 404 and stops at any
                // other result.
                while (result == 404)
                {
                    result = devices[selecteddevice].WriteData(wData);
                }
            }
        }

        private void chkLCDClear_CheckedChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Encodes an LCD line as macro tokens whose bytes after FC 13 match WriteLCD's report
        /// layout: CE, the line, 01, then 16 text bytes.
        /// </summary>
        string AddCEMacro(string thistext, int line)
        {
            string tempmacro = "";
            string filler = "                ";
            string lineascii = BinToHex((byte)line);
            // Pads the text with spaces to exactly 16 characters. Text longer than 16 gives
            // Substring a negative length and throws.
            thistext += filler.Substring(0, 16 - thistext.Length);
            for (int k = 0; k < thistext.Length; k++)
            {
                tempmacro = tempmacro + BinToHex((byte)thistext[k]) + " ";
            }
            tempmacro = tempmacro.Trim();
            // The result is 21 tokens, and 13 hex (19) is the count after the first two. For
            // ("HI", 1) the result is "FC 13 CE 01 01 48 49" followed by fourteen 20 tokens.
            tempmacro = "FC 13 CE " + lineascii + " 01 " + tempmacro;
            return tempmacro;
        }
    }
}
