/*
 * Lets the user build the macro stored for the selected key (MyMacroTable[currentsc]) from
 * checkboxes and text boxes, and sends RS232 text, baud and parity commands straight to the
 * selected device. Each checkbox handler follows the same path: it consumes the changeitchk guard,
 * makes its box the only checked one, writes or removes the macro through a Set…Macro helper, then
 * refreshes TxtCustom, TxtSuperRaw and the key icons. Macros are space-separated hex strings laid
 * out as "make break press-bytes release-bytes", and the GetMake/Break/Press/Release helpers read
 * that layout so the RS232 editors can replace one half and keep the other. The two RS232 text
 * boxes mirror each other, using the rs232text1/rs232text2 flags to swallow the echo event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml.Linq;
using PIEHid32Net;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Handles the media checkboxes. The tag parsed from the box's Tag picks the media macro;
        /// checking writes it through SetMediaMacro, and unchecking strips the current macro and
        /// marks the key as having none (type -1).
        /// </summary>
        private void ChkMulti1_CheckedChanged(object sender, EventArgs e)
        {
            // A false changeitchk swallows exactly one event and re-arms the flag, so code that
            // sets it false before changing a box programmatically suppresses only that single
            // callback.
            if (changeitchk == false)
            {
                changeitchk = true; //this is to just prevent selectedindexchanged from being called twice
                return;
            }

            // The checked state is saved before AllChecksOff and put back afterwards, so the
            // sender keeps the state the user gave it while every other option box is cleared.
            CheckBox checkbox = (CheckBox)sender;
            bool ischecked = checkbox.Checked;
            int tag;
            tag = Convert.ToInt32(checkbox.Tag.ToString());
            AllChecksOff(checkbox);
            checkbox.Checked = ischecked;

            if (checkbox.Checked)
            {
                ChkRepeatMedia.Enabled = false;
                // Only these eight media tags allow repeat; for any other tag the repeat box stays
                // disabled while this option is checked.
                if (tag == 1 || tag == 2 || tag == 5 || tag == 6 || tag == 16 || tag == 17 || tag == 18 || tag == 19)
                {
                    ChkRepeatMedia.Enabled = true;
                }
                SetMediaMacro(tag);
            }
            else
            {
                // Unchecking removes the macro from the current key only; the other layer's entry
                // is left alone.
                MyMacroTable[currentsc].macroj = RemoveMacro(MyMacroTable[currentsc].macroj);
                MyMacroTable[currentsc].macrotype = -1;
            }

            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw; //this is a shortcut to tell us the whole macro.
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);
        }

        /// <summary>
        /// Rebuilds the current media macro when the repeat box changes, by replaying the media
        /// handler for the box that produced it.
        /// </summary>
        private void ChkRepeatMedia_CheckedChanged(object sender, EventArgs e)
        {
            if (changeitchk == false)
            {
                changeitchk = true; //this is to just prevent selectedindexchanged from being called twice
                return;
            }

            // Media macros are stored as types 301 to 399, so the type minus 300 indexes
            // mediacommands; for example, type 305 replays mediacommands[5].
            if (MyMacroTable[currentsc].macrotype > 300 && MyMacroTable[currentsc].macrotype < 400)
            {
                int mediaitem = MyMacroTable[currentsc].macrotype - 300;
                // The event arguments are null because ChkMulti1_CheckedChanged uses only the
                // sender.
                ChkMulti1_CheckedChanged(mediacommands[mediaitem], null);
            }
        }

        /// <summary>
        /// Writes one of the fixed device-control macros into the macro table for the given tag and
        /// stores a matching macro type, 400 plus the tag. Tags 0, 1, 11 and 12 write a pair of
        /// entries, one on each layer of the same key, with different data on each layer. Every
        /// other tag writes only the current key.
        /// </summary>
        private void SetOtherMacro(int tag)
        {
            if (devtype == -1)
                return;

            // TxtCustom is disabled first so that writing the generated macro into it at the end
            // does not make TxtCustom_TextChanged re-tag the key as custom type 409.
            TxtCustom.Enabled = false;
            ChkOtherCustom.Checked = false;

            string mydata = "";
            string mydata2 = "";

            // tempsc is the layer-1 index of the key. With a layer2offset of 80, for example, key
            // 85 maps to 5, and the paired writes below then go to entries 5 and 85, whichever
            // layer was selected.
            int tempsc = currentsc;
            if ((currentsc - MyCoordsTable[devtype].layer2offset) >= 0)
                tempsc = currentsc - MyCoordsTable[devtype].layer2offset; //but remember, if layer2 key, we don't need to change it here


            // Two-layer cases run the old macro through RemoveMacro and InsertA0Macro on each
            // layer separately: mydata goes to the layer-1 entry and mydata2 to the layer-2 entry.
            switch (tag)
            {
                case 0://toggle caps lock led
                    {//0E 00 FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00
                        mydata = "0E 00 FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00";
                        mydata2 = "0E 00 FC 02 D5 00 FC 03 B3 06 01 FC 03 B3 07 00";
                        // Both entries get the same type so that the unchecking code in
                        // ChkOtherToggle_Click can recognise either one as half of a pair.
                        MyMacroTable[0 + tempsc].macrotype = 400;
                        MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macrotype = 400;
                        MyMacroTable[0 + tempsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[0 + tempsc].macroj), mydata);
                        MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = InsertA0Macro(RemoveMacro(  MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj), mydata2);
                        break;
                    }
                case 1://toggle LEDs
                    {//caps lock and FN lock has no brightness
                        // Both branches write the same data; the test only repeats the layer check
                        // already made for tempsc.
                        if ((currentsc - MyCoordsTable[devtype].layer2offset) >= 0)
                        {//0E 0E FC 02 D5 00 FC 03 B3 06 01 FC 03 B3 07 00 FC 02 D5 00 FC 03 B3 06 01 FC 03 B3 07 00
                            //0E 0E FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00 FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00 // layer 1 led + layer2 offset leds
                            mydata2 = "0E 0E FC 02 D5 00 FC 03 B3 06 01 FC 03 B3 07 00 FC 02 D5 00 FC 03 B3 06 01 FC 03 B3 07 00";
                            mydata = "0E 0E FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00 FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00";
                            MyMacroTable[0 + tempsc].macrotype = 401;
                            MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macrotype = 401;
                            MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = mydata2;
                            MyMacroTable[0 + tempsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[0 + tempsc].macroj), mydata);
                            MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj), mydata2);
                            break;
                        }
                        else
                        {
                            mydata = "0E 0E FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00 FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00";
                            mydata2 = "0E 0E FC 02 D5 00 FC 03 B3 06 01 FC 03 B3 07 00 FC 02 D5 00 FC 03 B3 06 01 FC 03 B3 07 00";
                            MyMacroTable[0 + tempsc].macrotype = 401;
                            MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macrotype = 401;
                            MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = mydata2;
                            MyMacroTable[0 + tempsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[0 + tempsc].macroj), mydata);
                            MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj), mydata2);


                            break;

                        }
                    }
                case 11://toggle backlight
                {//FC 03 B6 00/01 brightness 00-FF + 0E 00 FC 02 D5 01 FC 03 B6 01 FF FC 03 B6 00 00
                    //0E 00 FC 02 D5 00 FC 03 B6 00 FF FC 03 B6 01 00


                        mydata = "0E 00 FC 02 D5 01 FC 03 B6 01 FF FC 03 B6 00 00";
                        mydata2 = "0E 00 FC 02 D5 00 FC 03 B6 00 FF FC 03 B6 01 00";
                        // Type 411 marks the pair, and ChkOtherToggle_Click clears both entries
                        // when it sees it.
                        MyMacroTable[0 + tempsc].macrotype = 411;
                        MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macrotype = 411;
                        MyMacroTable[0 + tempsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[0 + tempsc].macroj), mydata);
                        MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj), mydata2);
                        break;
                    }
                case 12:

                    // As in case 1, the layer test does not change what is written, because tempsc
                    // has already moved the index to layer 1.
                    if ((currentsc - MyCoordsTable[devtype].layer2offset) >= 0)
                    {//0E 0E FC 02 D5 00 FC 03 B6 00 FF FC 03 B6 01 00 FC 02 D5 00 FC 03 B6 00 FF FC 03 B6 01 00
                        //0E 0E FC 02 D5 01 FC 03 B6 01 FF FC 03 B6 00 00 FC 02 D5 01 FC 03 B6 01 FF FC 03 B6 00 00 // layer 1 backlight + layer2 offset backlights                  
                        mydata2 = "0E 0E FC 02 D5 00 FC 03 B6 00 FF FC 03 B6 01 00 FC 02 D5 00 FC 03 B6 00 FF FC 03 B6 01 00";
                        mydata = "0E 0E FC 02 D5 01 FC 03 B6 01 FF FC 03 B6 00 00 FC 02 D5 01 FC 03 B6 01 FF FC 03 B6 00 00";
                        MyMacroTable[0 + tempsc].macrotype = 412;
                        MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macrotype = 412;
                        MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = mydata2;
                        MyMacroTable[0 + tempsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[0 + tempsc].macroj), mydata);
                        MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj), mydata2);
                        break;
                    }
                    else
                    {
                        mydata2 = "0E 0E FC 02 D5 00 FC 03 B6 00 FF FC 03 B6 01 00 FC 02 D5 00 FC 03 B6 00 FF FC 03 B6 01 00";
                        mydata = "0E 0E FC 02 D5 01 FC 03 B6 01 FF FC 03 B6 00 00 FC 02 D5 01 FC 03 B6 01 FF FC 03 B6 00 00";
                        MyMacroTable[0 + tempsc].macrotype = 412;
                        MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macrotype = 412;
                        MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = mydata2;
                        MyMacroTable[0 + tempsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[0 + tempsc].macroj), mydata);
                        MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj), mydata2);
                    }
                    break;
                // Single-entry cases only choose the data and the type here; the shared insert
                // after the switch writes them into currentsc.
                case 2:
                    {//backlight toggle
                        mydata = "03 00 FC 01 B8"; //0, release, 1 byte, backlight toggle  
                        MyMacroTable[currentsc].macrotype = 402;

                        break;
                    }
                case 3:
                    {//this is all the way on
                        mydata = "05 00 FC 03 B6 00 FF"; //0, release, 3 bytes, backlight up (1st units layer 1, 3rd units layer 2, half brightness layer 3+)
                        MyMacroTable[currentsc].macrotype = 403;
                        break;
                    }
                case 4:
                    {//this is all the way off
                        mydata = "05 00 FC 03 B6 00 00"; //0, release, 3 bytes, backlight off (1st units layer 1, 3rd units layer 2, half brightness layer 3)
                        MyMacroTable[currentsc].macrotype = 404;
                        break;
                    }
                case 5:
                    {//this is all the way on LCD
                        mydata = "05 00 FC 03 B6 01 FF"; //0, release, 3 bytes, LCD backlight up (1st units layer 1, 3rd units layer 2, half brightness layer 3+)
                        MyMacroTable[currentsc].macrotype = 405;
                        break;
                    }
                case 6:
                    {//this is all the way off LCD 
                        mydata = "05 00 FC 03 B6 01 00"; //0, release, 3 bytes, LCD backlight off (1st units layer 1, 3rd units layer 2, half brightness layer 3)
                        MyMacroTable[currentsc].macrotype = 406;
                        break;
                    }
                case 7:
                    {//not the LCD backlight for brightnes up on layer 1 and layer 2
                        mydata = "06 00 FC 04 AD 00 01 00"; //0, release, 4 bytes, 4th units 01 changes 1st and 3rd units of layer 1 (increases brightness of LCD backlight)
                        MyMacroTable[currentsc].macrotype = 407;
                        break;
                    }
                case 8:
                    {//not the LCD backlight brightness down both layers
                        mydata = "06 00 FC 04 AD 01 01 00"; //0, release, 4 bytes, 4th units 01 changes 1st and 3rd units of layer 1 (decreases brightness of LCD backlight)
                        MyMacroTable[currentsc].macrotype = 408;
                        break;
                    }
                
                case 10:
                    {//recalibrate
                        mydata = "04 00 FC 02 AA 02"; //0, release, 2 bytes, 2nd unit 10 changes 1st and 3rd units of layer 1 (recalibrates SFK Controllers and TC)
                        MyMacroTable[currentsc].macrotype = 410;
                        break;
                    }
            }

            // This test selects the single-entry tags; the paired tags already wrote both entries
            // inside the switch.
            if (tag > 1 && tag != 11 && tag != 12)
            {//0, 1, 11 and 12 are handled in the case above
                MyMacroTable[currentsc].macroj = InsertA0Macro(RemoveMacro(MyMacroTable[currentsc].macroj), mydata);
           
            }

            // Marking changes and adding "*" to the title flag the unsaved edit, but only when a
            // file is loaded.
            changes = true;
            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw; //this is a shortcut to tell us the whole macro.
            if (selectedfile != "")
            {
                Text = title + " - " + Path.GetFileName(selectedfile) + "*";
            }
        }

        /// <summary>
        /// Click handler for the device-control option boxes. It applies SetOtherMacro for the
        /// box's tag, or on uncheck removes the macro, clearing both layers for the paired types.
        /// </summary>
        private void ChkOtherToggle_Click(object sender, EventArgs e)
        {
            // This returns before the changeitchk guard, so a swallowed event stays pending while
            // no device type is known.
            if (devtype == -1)
                return;


            if (changeitchk == false)
            {
                changeitchk = true; //this is to just prevent selectedindexchanged from being called twice
                return;
            }

            CheckBox checkbox = (CheckBox)sender;
            bool ischecked = checkbox.Checked;
            int tag;
            tag = Convert.ToInt32(checkbox.Tag.ToString());
            AllChecksOff(checkbox);
            checkbox.Checked = ischecked;

            // Checking goes through SetOtherMacro, which also updates TxtCustom, TxtSuperRaw and
            // the title, before the shared refresh below.
            if (checkbox.Checked)
            {
                SetOtherMacro(tag);
            }
            else
            {
                // Types 400, 401, 411 and 412 span both layers, so unchecking clears both entries,
                // found from the layer-1 index as SetOtherMacro wrote them.
                if (MyMacroTable[currentsc].macrotype == 400 || MyMacroTable[currentsc].macrotype == 401 || MyMacroTable[currentsc].macrotype == 411 || MyMacroTable[currentsc].macrotype == 412)
                {
                    int tempsc = currentsc;
                    if ((currentsc - MyCoordsTable[devtype].layer2offset) >= 0)
                        tempsc = currentsc - MyCoordsTable[devtype].layer2offset;
                    MyMacroTable[0 + tempsc].macrotype = -1;
                    MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macrotype = -1;
                    MyMacroTable[0 + tempsc].macroj = RemoveMacro(MyMacroTable[0 + tempsc].macroj);
                    MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj = RemoveMacro(MyMacroTable[MyCoordsTable[devtype].layer2offset + tempsc].macroj);
                }
                else
                {
                    MyMacroTable[currentsc].macroj = RemoveMacro(MyMacroTable[currentsc].macroj);
                    MyMacroTable[currentsc].macrotype = -1;
                }
            }

            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw; //this is a shortcut to tell us the whole macro.
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);            
        }

        /// <summary>
        /// Any edit typed into the enabled custom box becomes the key's macro as type 409, labelled
        /// "custom macro".
        /// </summary>
        private void TxtCustom_TextChanged(object sender, EventArgs e)
        {
            // An empty box and the all-zero placeholders "00 00" and "00 00 00 00" are not stored,
            // so clearing the box does not overwrite the macro. CheckCurrentMacros still runs in
            // every case.
            if (TxtCustom.Enabled == true && TxtCustom.Text != "" && TxtCustom.Text != "00 00 00 00" && TxtCustom.Text != "00 00")
            {
                MyMacroTable[currentsc].macrotype = 409;
                MyMacroTable[currentsc].macroj = TxtCustom.Text;
                MyMacroTable[currentsc].description = "custom macro";
            }
            CheckCurrentMacros();
        }

        /// <summary>
        /// Enabling the custom text box is the only way TxtCustom_TextChanged stores typed text.
        /// </summary>
        private void ChkOtherCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (ChkOtherCustom.Checked)
            {
                TxtCustom.Enabled = true;
            }
            else
            {
                TxtCustom.Enabled = false;
                ChkOtherCustom.Checked = false;
            }

        }

        /// <summary>
        /// Backlight-toggle variant of the option handler, with the same guard and single-selection
        /// steps as ChkOtherToggle_Click.
        /// </summary>
        private void ChkOtherBLToggle_CheckedChanged(object sender, EventArgs e)
        {
            if (devtype == -1)
                return;

            if (changeitchk == false)
            {
                changeitchk = true; //this is to just prevent selectedindexchanged from being called twice
                return;
            }

            CheckBox checkbox = (CheckBox)sender;
            bool ischecked = checkbox.Checked;
            int tag;
            tag = Convert.ToInt32(checkbox.Tag.ToString());
            AllChecksOff(checkbox);
            checkbox.Checked = ischecked;

            if (checkbox.Checked)
            {
                SetOtherMacro(tag);
            }
            else
            {
                // Types 400 and 401 are cleared as a pair at currentsc and currentsc plus
                // layer2offset, taking the index as it is rather than first mapping it back to
                // layer 1.
                if (MyMacroTable[currentsc].macrotype == 400 || MyMacroTable[currentsc].macrotype == 401)
                {
                    MyMacroTable[0 + currentsc].macrotype = -1;
                    MyMacroTable[MyCoordsTable[devtype].layer2offset + currentsc].macrotype = -1;
                    MyMacroTable[0 + currentsc].macroj = RemoveMacro(MyMacroTable[0 + currentsc].macroj);
                    MyMacroTable[MyCoordsTable[devtype].layer2offset + currentsc].macroj = RemoveMacro(MyMacroTable[MyCoordsTable[devtype].layer2offset + currentsc].macroj);
                }
                else
                {
                    MyMacroTable[currentsc].macroj = RemoveMacro(MyMacroTable[currentsc].macroj);
                    MyMacroTable[currentsc].macrotype = -1;
                }
            }

            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw; //this is a shortcut to tell us the whole macro.
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);  
        }

        /// <summary>
        /// Reads the release-byte count from a macro string. The short form has it in the second
        /// hex pair, the long "FF" form has it in the fourth, and "FB" macros report 0. Empty, "00
        /// 00" or strings under eight characters also give 0.
        /// </summary>
        private int GetBreakCount(string thismacro)
        {
            int breakcount = 0;
            if (thismacro == "")
                return breakcount;

            if (thismacro.Trim() == "00 00")
                return breakcount;

            if (thismacro.Length < 8)
                return breakcount;

            // In the long form the make count takes two bytes (positions 3 and 6), which pushes
            // the break count to character 9. For example, "FF 01 02 03 …" gives 3.
            if (thismacro.Substring(0, 2).ToUpper() == "FF")
            {
                breakcount = HexToBin(thismacro.Substring(9, 2));
            }
            else
            {
                if (thismacro.Substring(0, 2).ToUpper() == "FB")
                {
                    breakcount = 0;
                }
                else
                {
                    // Short form: "02 01 AA BB CC" has its break count at character 3, giving 1.
                    breakcount = HexToBin(thismacro.Substring(3, 2));
                }                    
            }

            return breakcount;
        }

        /// <summary>
        /// Reads the press-byte count, using the same guards as GetBreakCount. The short form keeps
        /// it in the first hex pair, "FB" in the second, and "FF" as a two-byte big-endian value.
        /// </summary>
        private int GetMakeCount(string thismacro)
        {
            int makecount = 0;
            if (thismacro == "")
                return makecount;

            if (thismacro.Trim() == "00 00")
                return makecount;

            if (thismacro.Length < 8)
                return makecount;

            // The high byte sits at character 3 and the low byte at 6, so "FF 01 02 …" gives 1 ×
            // 256 + 2 = 258.
            if (thismacro.Substring(0, 2).ToUpper() == "FF")
            {
                int lsb = HexToBin(thismacro.Substring(6, 2));
                int msb = HexToBin(thismacro.Substring(3, 2));
                makecount = (msb * 256) + lsb;
            }
            else
            {
                if (thismacro.Substring(0, 2).ToUpper() == "FB")
                {
                    // "FB" takes the whole first pair, so its count is the next pair.
                    makecount = HexToBin(thismacro.Substring(3, 2));
                }
                else
                {
                    // Short form: "02 01 AA BB CC" gives 2.
                    makecount = HexToBin(thismacro.Substring(0, 2));
                }                    
            }

            return makecount;
        }

        /// <summary>
        /// Cuts the press bytes out of a macro string, given the make and break counts read from
        /// it. Each byte takes three characters ("XX "), so the slice is mkcnt × 3 characters long.
        /// </summary>
        private string GetPressMacro(int mkcnt, int bkcnt, string thismacro)
        {
            string pressmacro = "";
            if (mkcnt == 0)
                return pressmacro;

            // When no release bytes follow, the press bytes end the string and have no trailing
            // space, so one character less is taken. For "02 01 AA BB CC" (mk 2, bk 1),
            // Substring(6, 6) gives "AA BB ", which is trimmed to "AA BB".
            int last_offset = 1;
            if (bkcnt != 0)
                last_offset = 0;


            // Counts above 254 can only come from the "FF" form, whose header is four pairs long,
            // so the bytes start at character 12.
            if (mkcnt > 254)
            {
                pressmacro = thismacro.Substring(12, (mkcnt * 3) - last_offset);
            }
            else
            {
                // The "FB" prefix is kept on the result, and its bytes start after the three-pair
                // "FB count break" header.
                if (thismacro.Substring(0, 2) == "FB")
                {
                    pressmacro = "FB " + thismacro.Substring(9, (mkcnt * 3) - last_offset);
                }
                else
                {
                    // Other short forms take the slice from character 6.
                    pressmacro = thismacro.Substring(6, (mkcnt * 3) - last_offset);
                }
            }

            return pressmacro.Trim();
        }

        /// <summary>
        /// Takes the last bkcnt bytes of the macro, since release bytes always end the string. The
        /// length is bkcnt × 3 − 1 because the final byte has no trailing space.
        /// </summary>
        private string GetReleaseMacro(int bkcnt, string thismacro)
        {
            string releasemacro = "";
            if (bkcnt == 0)
                return releasemacro;

            // For "02 01 AA BB CC" (length 14) with bkcnt 1, the start is 14 − 2 = 12, giving
            // "CC".
            int startindex = thismacro.Length - ((bkcnt * 3) - 1);
            releasemacro = thismacro.Substring(startindex, thismacro.Length - startindex);

            return releasemacro;
        }

        /// <summary>
        /// Turns the ASCII box's text into an RS232 send block (D1, count, the text bytes) and
        /// stores it as the press or release half of the current key's macro, as RBRS232Press
        /// selects, keeping the other half. It then shows the same bytes in hex in the bytes box.
        /// </summary>
        private void txtRS232Ascii_TextChanged(object sender, EventArgs e)
        {
            if (devtype == -1)
                return;

            // rs232text1 is set by txtRS232Bytes_TextChanged while it writes into this box, so the
            // echo event is dropped here instead of rebuilding the macro a second time.
            if (rs232text1 == true)
            {
                rs232text1 = false;
                return;
            }

            // Text over 30 characters is ignored silently, so the macro keeps the last value that
            // fitted.
            if (txtRS232Ascii.Text.Length > 30)
                return;

            // Clearing the text clears the key, and also clears the hex box with its echo
            // suppressed.
            if (txtRS232Ascii.Text == "")
            {
                BtnClear_Click(this, null);
                rs232text2 = true;
                txtRS232Bytes.Text = "";
                rs232text2 = false;  // also when the text was already that
                return;
            }

            // The list starts with the D1 byte and a placeholder count; the count is filled in
            // once all the bytes are known.
            List<byte> wbytes = new List<byte> { 0xD1, 0x02 };
            string keptmacro = "";
            int bkcnt = 0;
            int mkcnt = 0;
            string ascii = txtRS232Ascii.Text;
            // "\n\r" is added only when the text does not already contain it, so it is never
            // appended twice.
            if (ChkNLCR.Checked && ascii != "" && ascii.IndexOf("\n\r") == -1)
                ascii = ascii + "\n\r";

            // Each character is cast to one byte, keeping its low eight bits; 'A' becomes 0x41.
            while (ascii.Length > 0) //build the byte array
            {
                wbytes.Add((byte)(ascii[0]));
                ascii = ascii.Remove(0, 1);
            }

            // The placeholder becomes the number of text bytes: "AB" gives D1 02 41 42.
            if (wbytes.Count > 2)
            {
                wbytes[1] = (byte)(wbytes.Count - 2);
                string tstr;
                // For a paired type, the entry on the other layer is cleared instead of keeping a
                // half; SelectedIndex 1 means the current key is on layer 2, so the offset is
                // subtracted.
                if (MyMacroTable[currentsc].macrotype == 400 || MyMacroTable[currentsc].macrotype == 401)
                {
                    int mylayer = MyCoordsTable[devtype].layer2offset;
                    if (CboLayer.SelectedIndex == 1)
                        mylayer = -1 * mylayer;
                    //we are setting on the oppsite layer
                    MyMacroTable[currentsc + mylayer].macrotype = -1;
                    MyMacroTable[currentsc + mylayer].macroj = "";
                }
                else
                {
                    // When writing the press half the existing release bytes are kept, and when
                    // writing the release half the existing press bytes are kept.
                    if (RBRS232Press.Checked)
                    {
                        bkcnt = GetBreakCount(MyMacroTable[currentsc].macroj);
                        keptmacro = GetReleaseMacro(bkcnt, MyMacroTable[currentsc].macroj);
                    }
                    else
                    {
                        mkcnt = GetMakeCount(MyMacroTable[currentsc].macroj);
                        int bkcnt2 = GetBreakCount(MyMacroTable[currentsc].macroj);
                        keptmacro = GetPressMacro(mkcnt, bkcnt2, MyMacroTable[currentsc].macroj);
                    }
                }
                tstr = "";
                for (int i = 0; i < wbytes.Count; i++)
                {
                    tstr = tstr + BinToHex(wbytes[i]) + " ";
                }
                tstr = tstr.Trim();

                // The press layout is "len break FC n+2 D1 n bytes… kept-release". Here n + 4
                // counts FC, its length byte and the n + 2 bytes of D1, count and data. For "AB"
                // this gives "06 bk FC 04 D1 02 41 42".
                if (RBRS232Press.Checked)
                {
                    if ((wbytes[1] + 4) < 0xFF)
                    {
                        tstr = BinToHex((byte)(wbytes[1] + 4)) + " " +
                            BinToHex((byte)bkcnt) + " FC " +
                            BinToHex((byte)(wbytes[1] + 2)) + " " +
                            tstr + " " + keptmacro;
                        tstr = tstr.Trim();

                    }
                    else
                    {
                        // The long form splits n + 4 into two bytes. For n = 252 the total is 256,
                        // giving "FF 01 00"; for n = 251 it gives "FF 00 FF".
                        byte b2 = (byte)(wbytes[1] + 4);
                        byte b1 = (byte)((wbytes[1] + 4) >> 8);
                        tstr = "FF " + BinToHex(b1) + " " + BinToHex(b2) + " " +
                            BinToHex((byte)bkcnt) + " FC " +
                            BinToHex((byte)(wbytes[1] + 2)) + " " +
                            tstr + " " + keptmacro;
                        tstr = tstr.Trim();

                    }
                }
                else
                {
                    // The release layout is "make n+4 kept-press FC n+2 D1 n bytes…", so the
                    // stored make count comes first and the new block closes the string.
                    if ((wbytes[1] + 4) < 0x100)
                    {
                        tstr = BinToHex((byte)mkcnt) + " " +
                            BinToHex((byte)(wbytes[1] + 4)) + " " +
                            keptmacro +
                            " FC " + BinToHex((byte)(wbytes[1] + 2)) + " " +
                            tstr;
                        // Replacing the double space closes the gap left when the kept press part
                        // is empty.
                        tstr = tstr.Replace("  ", " ").Trim();  // no press part: one space
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Error: Macro too long, max 255 bytes for a release macro");
                    }
                }

                // The result is stored as type 800 on the current key only.
                MyMacroTable[currentsc].macroj = tstr;
                MyMacroTable[currentsc].macrotype = 800;
                changes = true;
                if (selectedfile != "")
                {
                    Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
                TxtCustom.Text = MyMacroTable[currentsc].macroj;
                TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw; //this is a shortcut to tell us the whole macro.

                // The hex echo leaves out the two line-ending bytes when ChkNLCR is on, so the
                // bytes box shows only what the user typed.
                tstr = "";
                int badj = 0;
                if (ChkNLCR.Checked)
                    badj = -2;

                for (int i = 2; i < wbytes[1] + 2 + badj; i++)
                {
                    tstr = tstr + BinToHex(wbytes[i]) + " ";
                }
                tstr = tstr.Trim();
                // The flag makes txtRS232Bytes_TextChanged drop its echo. It is reset here because
                // no event fires if the text did not change, which would leave the flag set and
                // drop the user's next edit.
                rs232text2 = true;
                txtRS232Bytes.Text = tstr;
                rs232text2 = false;  // also when the text was already that
                ShowIconsSingle(currentcid, currentcid);
                ShowTarget(currentcid);
            }

        }

        /// <summary>
        /// Reverse of txtRS232Ascii_TextChanged: it parses hex pairs from the bytes box, builds the
        /// same send block and macro layout, then shows the bytes as characters in the ASCII box.
        /// </summary>
        private void txtRS232Bytes_TextChanged(object sender, EventArgs e)
        {
            if (devtype == -1)
                return;

            // Set by the ASCII handler while it fills this box; consuming it here stops the two
            // boxes from rebuilding each other in a loop.
            if (rs232text2 == true)
            {
                rs232text2 = false;
                return;
            }

            if (txtRS232Bytes.Text == "")
            {
                BtnClear_Click(this, null);
                rs232text1 = true;
                txtRS232Ascii.Text = "";
                rs232text1 = false;  // also when the text was already that
                return;
            }

            // Spaces are removed, so "41 42" and "4142" parse the same way.
            string abytes = txtRS232Bytes.Text.Replace(" ", "");


            // More than 60 hex characters means more than 30 bytes, the same limit the ASCII box
            // enforces. The beep returns without changing the macro.
            if (abytes.Length > 60)
            {
                System.Media.SystemSounds.Beep.Play();
                return;
            }

            string keptmacro = "";
            int bkcnt = 0;
            int mkcnt = 0;
            List<byte> wbytes = new List<byte> { 0xD1, 0x02 };

            // Bytes are read two characters at a time; a single trailing character is dropped
            // rather than parsed.
            while (abytes.Length > 0) //build the byte array
            {
                // For "414" only 0x41 is kept; the "4" waits until the user types its second
                // digit.
                if (abytes.Length > 1)
                {
                    wbytes.Add((byte)HexToBin(abytes.Substring(0, 2)));
                    abytes = abytes.Remove(0, 2);
                }
                else
                {
                    abytes = "";
                }
            }

            // Adds 0x0A 0x0D when a line ending is requested and the bytes don't already end with
            // it.
            if (ChkNLCR.Checked && wbytes.Count > 2 && (wbytes[wbytes.Count - 1] != 0xD || wbytes[wbytes.Count - 2] != 0xA))
            {
                wbytes.Add(0xA);
                wbytes.Add(0xD);
            }

            // From here the macro is built exactly as in txtRS232Ascii_TextChanged, from the same
            // wbytes layout.
            if (wbytes.Count > 2)
            {
                wbytes[1] = (byte)(wbytes.Count - 2);
                string tstr;
                if (MyMacroTable[currentsc].macrotype == 400 || MyMacroTable[currentsc].macrotype == 401)
                {
                    int mylayer = MyCoordsTable[devtype].layer2offset;
                    if (CboLayer.SelectedIndex == 1)
                        mylayer = -1 * mylayer;
                    //we are setting on the oppsite layer
                    MyMacroTable[currentsc + mylayer].macrotype = -1;
                    MyMacroTable[currentsc + mylayer].macroj = "";
                }
                else
                {
                    if (RBRS232Press.Checked)
                    {
                        bkcnt = GetBreakCount(MyMacroTable[currentsc].macroj);
                        keptmacro = GetReleaseMacro(bkcnt, MyMacroTable[currentsc].macroj);

                    }
                    else
                    {
                        mkcnt = GetMakeCount(MyMacroTable[currentsc].macroj);
                        int bkcnt2 = GetBreakCount(MyMacroTable[currentsc].macroj);
                        keptmacro = GetPressMacro(mkcnt, bkcnt2, MyMacroTable[currentsc].macroj);
                    }
                }
                tstr = "";
                for (int i = 0; i < wbytes.Count; i++)
                {
                    tstr = tstr + BinToHex(wbytes[i]) + " ";
                }
                tstr = tstr.Trim();

                // The press form puts n + 4 first and the stored break count second; the release
                // form below puts the stored make count first.
                if (RBRS232Press.Checked)
                {
                    if ((wbytes[1] + 4) < 0xFF)
                    {
                        tstr = BinToHex((byte)(wbytes[1] + 4)) + " " +
                            BinToHex((byte)bkcnt) + " FC " +
                            BinToHex((byte)(wbytes[1] + 2)) + " " +
                            tstr + " " + keptmacro;
                        tstr = tstr.Trim();

                    }
                    else
                    {
                        byte b2 = (byte)(wbytes[1] + 4);
                        byte b1 = (byte)((wbytes[1] + 4) >> 8);
                        tstr = "FF " + BinToHex(b1) + " " + BinToHex(b2) + " " +
                            BinToHex((byte)bkcnt) + " FC " +
                            BinToHex((byte)(wbytes[1] + 2)) + " " +
                            tstr + " " + keptmacro;
                        tstr = tstr.Trim();

                    }
                }
                else
                {
                    // n is at most 32 here, 30 bytes plus the line ending, so n + 4 stays below
                    // 0x100 for input that passed the 60-character check.
                    if ((wbytes[1] + 4) < 0x100)
                    {
                        tstr = BinToHex((byte)mkcnt) + " " +
                            BinToHex((byte)(wbytes[1] + 4)) + " " +
                            keptmacro +
                            " FC " + BinToHex((byte)(wbytes[1] + 2)) + " " +
                            tstr;
                        tstr = tstr.Replace("  ", " ").Trim();  // no press part: one space
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Error: Macro too long, max 255 bytes for a release macro");
                    }
                }

                MyMacroTable[currentsc].macroj = tstr;
                MyMacroTable[currentsc].macrotype = 800;
                changes = true;
                if (selectedfile != "")
                {
                    Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
                TxtCustom.Text = MyMacroTable[currentsc].macroj;
                TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw; //this is a shortcut to tell us the whole macro.
                tstr = "";
                int badj = 0;
                if (ChkNLCR.Checked)
                    badj = -2;

                // Each byte is cast to a char for the ASCII box, leaving out the appended 0A 0D
                // when ChkNLCR is on.
                for (int i = 2; i < wbytes[1] + 2 + badj; i++)
                {
                    tstr = tstr + (char)(wbytes[i]);
                }
                tstr = tstr.Trim();
                // The echo of this write is swallowed by rs232text1, and the flag is cleared
                // afterwards in case no event fired.
                rs232text1 = true;
                txtRS232Ascii.Text = tstr;
                rs232text1 = false;  // also when the text was already that
                ShowIconsSingle(currentcid, currentcid);
                ShowTarget(currentcid);
            }
        }

        /// <summary>
        /// Sends the text bytes of the current key's RS232 macro to the selected device straight
        /// away, without storing anything.
        /// </summary>
        private void BtnRS232Test_Click(object sender, EventArgs e)
        {//run acsii in custom box
            // Reading position 12 onwards needs a short press-form macro whose first three pairs
            // are "len break FC", leaving the block's D1 at character 12.
            if (MyMacroTable[currentsc].macroj.Length > 19)
            {
                // Only macros whose block starts with D1 at that spot are sent; for "06 00 FC 04
                // D1 02 41 42" the test passes.
                if (MyMacroTable[currentsc].macroj.Substring(12, 2).ToUpper() == "D1")
                {
                    if (selecteddevice != -1)
                    {
                        for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                        {
                            wData[i] = 0;
                        }
                        // The trailing space gives every pair, including the last, the
                        // three-character stride the loop reads with.
                        string Abytes = MyMacroTable[currentsc].macroj.Trim() + " ";
                        // The count pair sits at character 15 (2 in the example), and the data
                        // pairs follow from character 18 in steps of three.
                        int baa = HexToBin(Abytes.Substring(15, 2));
                        wData[2] = (byte)baa;
                        int dee = 0;
                        // The example fills wData as 00 D1 02 41 42, with the rest of the buffer
                        // left zero from the clearing loop above.
                        for (int i = 0; i < baa; i++)
                        {
                            wData[i + 3] = HexToBin(Abytes.Substring(18 + dee, 2));
                            dee += 3;
                        }
                        wData[0] = 0;   // Report ID
                        wData[1] = 0xD1;   // Command for Set LEDs
                        // A nonzero return is shown in the status bar; there is no retry.
                        int i1 = devices[selecteddevice].WriteData(wData);
                        if (i1 != 0)
                        {
                            toolStripStatusLabel1.Text = "Write Fail: " + i1.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the baud-rate command to the selected device, clearing the output buffer first so
        /// no bytes from an earlier write remain.
        /// </summary>
        private void BtnBaud_Click(object sender, EventArgs e)
        {//0 4800, 1 9600, 2 19.2k, 3 57.6k
            if (selecteddevice == -1)
                return;

            int ret;

            for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
            {
                wData[i] = 0;
            }
            wData[0] = 0;   // Report ID
            wData[1] = 0xD9;   // Command for Set RS232 Baudrate
            // The combo index is sent as is, so the order of the combo's items must match the
            // codes the device expects.
            wData[2] = (byte)CboBaud.SelectedIndex;
            ret = devices[selecteddevice].WriteData(wData);
            if (ret != 0)
            {
                toolStripStatusLabel1.Text = "Write Fail: " + ret.ToString();
            }
        }

        /// <summary>
        /// Sends the parity command, translating the combo index into the byte the device takes.
        /// </summary>
        private void BtnParity_Click(object sender, EventArgs e)
        {//0 no 1 odd 2 even
            if (selecteddevice == -1)
                return;

            int ret;

            for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
            {
                wData[i] = 0;
            }


            
            int par = CboParity.SelectedIndex;
            // With nothing selected (index -1) nothing is sent.
            if (par != -1)
            {
                wData[0] = 0;   // Report ID
                wData[1] = 0xDB;   // Command for Set RS232 Parity
                // The indexes 0, 1 and 2 map to 0x00, 0x02 and 0x06; any other index sends 0, left
                // from the clearing loop.
                if (par == 0)
                    wData[2] = 0;
                else if (par == 1)
                    wData[2] = 0x02;
                else if (par == 2)
                    wData[2] = 0x06;

                ret = devices[selecteddevice].WriteData(wData);
                if (ret != 0)
                {
                    toolStripStatusLabel1.Text = "Write Fail: " + ret.ToString();
                }
            }
        }


        /// <summary>
        /// Writes the alternate-code macro stored at altcodemacros[alttag] into the current key,
        /// going through RemoveMacro and InsertA0Macro as the other option macros do, and records
        /// type 500 plus the index.
        /// </summary>
        private void SetAltMacro(int alttag)
        {
            string macrocode = altcodemacros[alttag];
            
            string curval = RemoveMacro(MyMacroTable[currentsc].macroj);
            MyMacroTable[currentsc].macroj = InsertA0Macro(curval, macrocode);
            MyMacroTable[currentsc].macrotype = 500 + alttag; //these start at 501
            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw; //this is a shortcut to tell us the whole macro.
        }

        /// <summary>
        /// Handler for the alternate-code boxes, with the same guard and single-selection steps as
        /// the other option handlers.
        /// </summary>
        private void ChkAlt1_CheckedChanged(object sender, EventArgs e)
        {
            if (changeitchk == false)
            {
                changeitchk = true; //this is to just prevent selectedindexchanged from being called twice
                return;
            }

            CheckBox checkbox = (CheckBox)sender;
            bool ischecked = checkbox.Checked;
            int tag;
            tag = Convert.ToInt32(checkbox.Tag.ToString());
            AllChecksOff(checkbox);
            checkbox.Checked = ischecked;

            if (checkbox.Checked)
            {
                // The index comes from the box's name, not its Tag: removing the first six
                // characters of "ChkAlt12" leaves "12". A name whose remainder is not a number
                // makes Convert.ToInt16 throw.
                string name = checkbox.Name;
                name = name.Remove(0, 6);
                SetAltMacro(Convert.ToInt16(name));
            }
            else
            {
                MyMacroTable[currentsc].macroj = RemoveMacro(MyMacroTable[currentsc].macroj);
                MyMacroTable[currentsc].macrotype = -1;
            }

            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw; //this is a shortcut to tell us the whole macro.
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);
        }

        /// <summary>
        /// Stores the GPIO macro at gpiomacros[gpiotag] as type 1000 plus the tag.
        /// </summary>
        private void SetGPIOMacro(int gpiotag)
        {
            string macrocode = gpiomacros[gpiotag];

            // Unlike the other Set…Macro helpers, this replaces the whole macro string rather than
            // inserting into it, so any existing press or release parts are dropped.
            MyMacroTable[currentsc].macroj = macrocode;
            MyMacroTable[currentsc].macrotype = 1000 + gpiotag;

            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw; //this is a shortcut to tell us the whole macro.
        }

        /// <summary>
        /// Handler for the GPIO boxes, which takes the GPIO index from the box's Tag and otherwise
        /// follows the same steps as the other option handlers.
        /// </summary>
        private void chkGPIOon1_CheckedChanged(object sender, EventArgs e)
        {
            if (changeitchk == false)
            {
                changeitchk = true; //this is to just prevent selectedindexchanged from being called twice
                return;
            }

            CheckBox checkbox = (CheckBox)sender;
            bool ischecked = checkbox.Checked;
            int tag;
            tag = Convert.ToInt32(checkbox.Tag.ToString());
            AllChecksOff(checkbox);
            checkbox.Checked = ischecked;

            if (checkbox.Checked)
            {
                SetGPIOMacro(tag);
            }
            else
            {
                MyMacroTable[currentsc].macroj = RemoveMacro(MyMacroTable[currentsc].macroj);
                MyMacroTable[currentsc].macrotype = -1;
            }

            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw; //this is a shortcut to tell us the whole macro.
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);
        }
    }
}
