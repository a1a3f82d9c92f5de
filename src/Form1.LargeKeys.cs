/*
 * Handles the forms for grouping keys into large keys, setting backlight intensity and resetting
 * the layout and macro tables. Grouping writes a hex block that lists the member scan codes into
 * the macro table on both layers: each key's scan code indexes layer 1 and the scan code plus
 * layer2offset indexes layer 2. The first selected key keeps its own macro with the block merged
 * in through InsertA0Macro, and the other members hold only the block. RBNone reads that block
 * back from the current key to split the group and repaint it. The intensity spinners send a
 * report to the selected HID device and mark the file as changed. All of these share devtype,
 * MyCoordsTable, MyMacroTable, selectedkeys and the wData buffer.
 */
using PIEHid32Net;
using System.Threading;
using System.Diagnostics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml.Linq;
using System.Drawing.Imaging;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Forms a large key from the button ids in selectedkeys once the radio button becomes
        /// checked. It resolves which member's macro survives, writes the group block to every
        /// member on both layers and redraws the merged key. It then clears the selection.
        /// </summary>
        private void RBQuad_CheckedChanged(object sender, EventArgs e)
        {
            // A devtype of -1 means no device layout is loaded, and every lookup below indexes
            // MyCoordsTable by devtype.
            if (devtype == -1)
                return;

            if (RBQuad.Checked)
            {

                // Sorting puts the lowest id first. That key, selectedkeys[0], receives the merged
                // block and is passed to SetLargeKeyCorners.
                selectedkeys.Sort();

                string largekeybytes = "";

                // Four or more selected ids take the four-key form and use only the first four.
                // Otherwise the two-key form uses indexes 0 and 1, so at least two ids must be
                // selected.
                if (selectedkeys.Count > 3)
                {
                    // Each member's scan code is cast to byte and written as two hex digits.
                    // InsertA0Macro reads the leading 08 as a token count and copies eight tokens
                    // from character 6, which are "FC 06 A0 04" plus the four codes. RBNone finds
                    // "FC 06 A0" and reads the 04 after it as the number of codes that follow.
                    largekeybytes += "08 08 FC 06 A0 04 " +
                           BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[0]])) + " " +
                           BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[1]])) + " " +
                           BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[2]])) + " " +
                           BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[3]])) + " FC 06 A0 04 " +
                           BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[0]])) + " " +
                           BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[1]])) + " " +
                           BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[2]])) + " " +
                           BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[3]]));

                    // A key counts as having a macro only when its entry, after RemoveA0Macro
                    // strips any group block, is neither "" nor "00 00". The first key is tested
                    // on layer 1, and on layer 2 only if layer 1 is empty.
                    bool hasmacro = false;
                    if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[0]]) != "" &&
                        RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[0]]) != "00 00")
                    {
                        hasmacro = true;
                    }
                    if (hasmacro == false)
                    {
                        if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset) != "" &&
                            RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset) != "00 00")
                        {
                            hasmacro = true;
                        }
                    }


                    // macrocount counts how many of the other three members carry a macro on
                    // either layer. Each keysetonN string holds that member's id for the warning
                    // text, with ", " after the second and third but not after the fourth.
                    int macrocount = 0;
                    
                    bool hasmacro2 = false;
                    string keyseton2 = "";
                    // Same two-layer test as for the first key. The id is recorded only once,
                    // because the layer-2 check runs only when layer 1 was empty.
                    if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[1]]) != "" &&
                        RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[1]]) != "00 00")
                    {
                        hasmacro2 = true;

                        keyseton2 = selectedkeys[1].ToString() + ", ";
                        macrocount++;
                    }
                    if (hasmacro2 == false)
                    {
                        if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset) != "" &&
                            RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset) != "00 00")
                        {
                            hasmacro2 = true;
                            keyseton2 = selectedkeys[1].ToString() + ", ";
                            macrocount++;
                        }
                    }


                    bool hasmacro3 = false;
                    string keyseton3 = "";

                    if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[2]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[2]]) != "" &&
                        RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[2]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[2]]) != "00 00")
                    {
                        hasmacro3 = true;
                        keyseton3 = selectedkeys[2].ToString() + ", ";
                        macrocount++;
                    }
                    if (hasmacro3 == false)
                    {
                        if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[2]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[2]] + MyCoordsTable[devtype].layer2offset) != "" &&
                            RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[2]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[2]] + MyCoordsTable[devtype].layer2offset) != "00 00")
                        {
                            hasmacro3 = true;
                            keyseton3 = selectedkeys[2].ToString() + ", ";
                            macrocount++;
                        }
                    }



                    bool hasmacro4 = false;
                    string keyseton4 = "";
                    if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[3]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[3]]) != "" &&
                        RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[3]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[3]]) != "00 00")
                    {
                        hasmacro4 = true;
                        keyseton4 = selectedkeys[3].ToString();
                        macrocount++;
                    }
                    if (hasmacro4 == false)
                    {
                        if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[3]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[3]] + MyCoordsTable[devtype].layer2offset) != "" &&
                            RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[3]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[3]] + MyCoordsTable[devtype].layer2offset) != "00 00")
                        {
                            hasmacro4 = true;
                            keyseton4 = selectedkeys[3].ToString();
                            macrocount++;
                        }
                    }

                    // If the first key has a macro as well as any other member, the user must
                    // confirm. The other members' macros are then replaced on both layers, and the
                    // first key keeps its own.
                    if (hasmacro2 == true || hasmacro3 == true || hasmacro4 == true)
                    {

                        //more than one key has a macro on it.  need a dialog, on ok, it should delete whatever macro is on keys 2-4 and continue 
                        if (hasmacro == true)
                        {
                            string warnstring = (keyseton2 + keyseton3 + keyseton4).Trim();
                            // Trim drops the trailing space, and then a trailing comma is cut. For
                            // example, if only the second member (id 5) has a macro, "5, " becomes
                            // "5," and then "5". If the fourth member is listed, the string ends
                            // with its id and nothing is cut.
                            if (warnstring.Substring(warnstring.Length - 1, 1) == ",")
                            {
                                warnstring = warnstring.Substring(0, warnstring.Length - 1);
                            }
                            if (MessageBox.Show("There are multiple macros on this large key.  The macro(s) on " + warnstring + " will be erased.", title, MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                            {
                                // On Cancel nothing in the tables has been changed yet. The radio
                                // button is unchecked and disabled before returning.
                                RBQuad.Checked = false;
                                RBQuad.Enabled = false;
                                
                                return;
                            }


                            // Each other member gets the group block on both layers, which erases
                            // the macros the user just agreed to lose.
                            MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]]].macroj = largekeybytes;
                            MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;
                            MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[2]]].macroj = largekeybytes;
                            MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[2]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;
                            MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[3]]].macroj = largekeybytes;
                            MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[3]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;

                        }

                    }

                    // If the first key has no macro and two or more other members do, the code
                    // cannot choose which to keep. The group is refused before any table entry is
                    // written.
                    if (macrocount > 1 && hasmacro == false)
                    {
                        MessageBox.Show("Macros were detected on more than key in the large key group.  Please delete extraneous macros before forming a large key.");
                        RBQuad.Checked = false;
                        RBQuad.Enabled = false;

                        return;
                    }
                    else if (macrocount == 1 && hasmacro == false)
                    {
                        //only one key has a macro on it. move that macro to the key type 6 key.
                        int winner = -1;
                        // winner is the selectedkeys index of the lowest member with a macro.
                        // Because macrocount is 1 here, exactly one flag is set, so winner is
                        // always 1, 2 or 3.
                        if (hasmacro2 == true)
                            winner = 1;
                        else if (hasmacro3 == true)
                            winner = 2;
                        else if (hasmacro4 == true)
                            winner = 3;


                        // Both layers of the winning member are copied to the first key, even if
                        // only one of them had content.
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]]].macroj = MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[winner]]].macroj;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset].macroj = MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[winner]] + MyCoordsTable[devtype].layer2offset].macroj;


                        // These overwrites must come after the copy above, or the winner's macro
                        // would be replaced by the block before it was moved.
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]]].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[2]]].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[2]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[3]]].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[3]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;
                    }
                    else
                    {
                        // This branch runs when no member has a macro, or when the first key has
                        // one. In the second case the user has already confirmed above, and the
                        // three other members get the block again.
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]]].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[2]]].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[2]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[3]]].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[3]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;
                    }
                    
                }
                else
                {
                    // In the two-key form, "06 06 FC 04 A0 02 a b FC 04 A0 02 a b", the leading 06
                    // makes InsertA0Macro copy six tokens from character 6. RBNone reads the 02
                    // after "FC 04 A0" as a count of two scan codes.
                    largekeybytes += "06 06 FC 04 A0 02 " +
                            BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[0]])) + " " +
                            BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[1]])) + " FC 04 A0 02 " +
                            BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[0]])) + " " +
                            BinToHex((byte)(MyCoordsTable[devtype].sc[selectedkeys[1]]));

                    // Same macro test as in the four-key branch: layer 1 first, then layer 2 at
                    // scan code plus layer2offset.
                    bool hasmacro = false;
                    if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[0]]) != "" &&
                        RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[0]]) != "00 00")
                    {
                        hasmacro = true;
                    }
                    if (hasmacro == false)
                    {
                        if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset) != "" &&
                            RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset) != "00 00")
                        {
                            hasmacro = true;
                        }
                    }

                    bool hasmacro2 = false;
                    if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[1]]) != "" &&
                        RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[1]]) != "00 00")
                    {
                        hasmacro2 = true;
                    }
                    if (hasmacro2 == false)
                    {
                        if (RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset) != "" &&
                            RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset) != "00 00")
                        {
                            hasmacro2 = true;
                        }
                    }

                    // Both members carry macros. After confirmation the second member's macro is
                    // replaced on both layers, and the first key keeps its own.
                    if (hasmacro2 == true && hasmacro == true)
                    {
                        string keyson2 = selectedkeys[1].ToString();
                        // Cancel returns before any table write, with the radio button unchecked
                        // and disabled as in the four-key branch.
                        if (MessageBox.Show("There are multiple macros on this large key. The macro(s) on " + keyson2 + " will be erased.", title, MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                        {
                            RBQuad.Checked = false;
                            RBQuad.Enabled = false;
                            return;
                        }

                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]]].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;

                    }
                    else if (hasmacro2 == true && hasmacro == false)
                    {
                        // Only the second member has a macro. Both of its layers move to the first
                        // key before the block overwrites the second member, and this order must
                        // be kept.
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]]].macroj = MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]]].macroj;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset].macroj = MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset].macroj;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]]].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;
                    }
                    else
                    {
                        // Neither member has a macro, or only the first one does, so the second
                        // member simply takes the block on both layers.
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]]].macroj = largekeybytes;
                        MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[1]] + MyCoordsTable[devtype].layer2offset].macroj = largekeybytes;
                    }
                }

                RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[0]]);
                // On each layer, the first key's entry is rebuilt from its macro with any old
                // block stripped, followed by InsertA0Macro merging the new block in. Reforming a
                // group therefore does not stack two blocks. If the stripped macro is empty or "00
                // 00", the block alone is stored.
                MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]]].macroj = InsertA0Macro(largekeybytes, RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]]].macroj, MyCoordsTable[devtype].sc[selectedkeys[0]]));
                MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset].macroj = InsertA0Macro(largekeybytes, RemoveA0Macro(MyMacroTable[MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset].macroj, MyCoordsTable[devtype].sc[selectedkeys[0]] + MyCoordsTable[devtype].layer2offset));


                // SetLargeKeyCorners receives the first key's scan code, not its button id.
                SetLargeKeyCorners(MyCoordsTable[devtype].sc[selectedkeys[0]]);

                // Each member is redrawn by its button id, as selectedkeys holds ids.
                for (int i = 0; i < selectedkeys.Count; i++)
                {
                    ShowIconsSingle(selectedkeys[i], selectedkeys[i]);
                }

                // Unchecking raises this handler again with Checked false, and the outer if makes
                // that call do nothing.
                RBQuad.Checked = false;
                RBQuad.Enabled = false;

                // Clears the current button and the group so the merged keys are not left selected.
                currentcid = -1;
                selectedkeys.Clear();
                

            }
        }

        /// <summary>
        /// Splits the large key that contains the current scan code. The group block is read from
        /// the current key, every listed member is stripped on both layers and restored to its own
        /// corner, and the merged area is repainted.
        /// </summary>
        private void RBNone_CheckedChanged(object sender, EventArgs e)
        {
            // currentsc is a scan code that indexes MyMacroTable directly, and -1 means no key is
            // selected.
            if (currentsc == -1)
                return;


            if (devtype == -1)
                return;

            if(RBNone.Checked)
            {
                // The enlarged bottom-right corner is read before the loop below resets x2p and
                // y2p. The erase rectangle still needs the merged size.
                int currentx2p = MyCoordsTable[devtype].x2p[MyCoordsTable[devtype].sctocid[currentsc]];
                int currenty2p = MyCoordsTable[devtype].y2p[MyCoordsTable[devtype].sctocid[currentsc]];
                

                // The block is upper-cased so the marker searches below match hex text written in
                // either case.
                string type10macro = GetA0Block(MyMacroTable[currentsc].macroj.ToUpper());
                
                //verify it is a type 10.
                int find04a0 = type10macro.IndexOf("FC 04 A0");
                // The two-key marker is tried first. If it is absent, the four-key marker is
                // tried.
                if (find04a0 == -1)
                {
                    find04a0 = type10macro.IndexOf("FC 06 A0");
                }


                // keyson collects the members' scan codes in the order the block lists them.
                List<int> keyson = new List<int>();

                // Offsets are counted from the marker. The count is the two hex digits at +9, and
                // the codes start at +12 with one every 3 characters. For example, "FC 04 A0 02 1A
                // 1B" found at 0 gives numkeys 2 and codes at characters 12 and 15.
                if (find04a0 != -1)
                {
                    //remove A0 from macros first.
                    int numkeys = HexToBin(type10macro.Substring(find04a0 + 9, 2));
                    bool foundcurrent = false;
                    for (int i = 0; i < numkeys; i++)
                    {
                        int linkedsc = HexToBin(type10macro.Substring(find04a0 + i * 3 + 12, 2));
                        keyson.Add(linkedsc);

                        if (linkedsc == currentsc)
                        {
                            foundcurrent = true;
                        }
                        // Each member's macro is indexed by scan code on layer 1 and by scan code
                        // plus layer2offset on layer 2. Both layers are stripped so neither one
                        // keeps the block.
                        int bank1index = linkedsc;
                        int bank2index = MyCoordsTable[devtype].layer2offset + linkedsc;
                        MyMacroTable[bank1index].macroj = RemoveA0Macro(MyMacroTable[bank1index].macroj, bank1index);
                        MyMacroTable[bank2index].macroj = RemoveA0Macro(MyMacroTable[bank2index].macroj, bank2index);

                        // Coordinates are indexed by button id through sctocid. Copying x2 and y2
                        // into x2p and y2p gives the key back its single-key size.
                        MyCoordsTable[devtype].x2p[MyCoordsTable[devtype].sctocid[bank1index]] = MyCoordsTable[devtype].x2[MyCoordsTable[devtype].sctocid[bank1index]];
                        MyCoordsTable[devtype].y2p[MyCoordsTable[devtype].sctocid[bank1index]] = MyCoordsTable[devtype].y2[MyCoordsTable[devtype].sctocid[bank1index]];

                    }
                    // If the block did not list the current key, it is still stripped and resized
                    // so it does not keep its group state.
                    if(!foundcurrent)
                    {
                        MyMacroTable[currentsc].macroj = RemoveA0Macro(MyMacroTable[currentsc].macroj, currentsc);
                        MyMacroTable[currentsc+MyCoordsTable[devtype].layer2offset].macroj = RemoveA0Macro(MyMacroTable[currentsc + MyCoordsTable[devtype].layer2offset].macroj, currentsc + MyCoordsTable[devtype].layer2offset);

                        MyCoordsTable[devtype].x2p[MyCoordsTable[devtype].sctocid[currentsc]] = MyCoordsTable[devtype].x2[MyCoordsTable[devtype].sctocid[currentsc]];
                        MyCoordsTable[devtype].y2p[MyCoordsTable[devtype].sctocid[currentsc]] = MyCoordsTable[devtype].y2[MyCoordsTable[devtype].sctocid[currentsc]];

                    }
                }

                
                //redraw
                int x1 = MyCoordsTable[devtype].x1[MyCoordsTable[devtype].sctocid[keyson[0]]]; //everything is the same so do not need to loop
                int y1 = MyCoordsTable[devtype].y1[MyCoordsTable[devtype].sctocid[keyson[0]]]; //everything is the same so do not need to loop

                // The erased rectangle runs from the first member's top-left corner to the
                // enlarged corner captured before the loop. It is repainted from the background.
                Image backgroundsection = GetBackgroundSection(x1, y1, currentx2p, currenty2p);
                // The new bitmap is a copy that is drawn on and swapped in. The old image is
                // disposed only after the swap, so the picture box never holds a disposed image.
                Bitmap bit2 = new Bitmap(pictureBox1.Image);
                Graphics g = Graphics.FromImage(bit2); //open selected bitmap to "edit"
                g.DrawImage(backgroundsection, x1, y1, currentx2p - x1, currenty2p - y1);
                g.Dispose();
                backgroundsection.Dispose();
                Image oldimage = pictureBox1.Image;
                pictureBox1.Image = bit2;
                oldimage.Dispose();



                // After the erase, each member is redrawn at its own size, using the button id
                // mapped from its scan code.
                for (int i = 0; i < keyson.Count; i++)
                {
                    int key = keyson[i];
                    int wholecid = MyCoordsTable[devtype].sctocid[key];
                    ShowIconsSingle(wholecid, wholecid);
                }


                // Clearing the radio button re-enters this handler with Checked false, and that
                // call does nothing.
                RBNone.Checked = false;
                RBNone.Enabled = false;
            }
        }




        /// <summary>
        /// Merges a group block into a key macro. If either input is empty or "00 00", the other is
        /// returned unchanged. Otherwise the block's tokens go in front of both the press tokens
        /// and the release tokens, and the counts in the header grow by the block's token count.
        /// </summary>
        private string InsertA0Macro(string a0macro, string macro)
        {

            if (a0macro.Trim() == "" || a0macro.Trim() == "00 00")
                return macro;
            else if (macro.Trim() == "" || macro.Trim() == "00 00")
                return a0macro;

            string tempmacro = macro.ToUpper();
            

            // The block's first byte is its token count. Taking count*3 characters from character
            // 6 skips both header bytes and keeps a trailing space. For example, the two-key block
            // gives 6, so "FC 04 A0 02 a b " is kept.
            int a0keynum = HexToBin(a0macro.Substring(0, 2));
            int keynum = 0;
            int keyrelnum = 0;
            a0macro = a0macro.Substring(6, a0keynum * 3);
            // In the short header, characters 0 and 3 hold the press count and the release count,
            // and the tokens begin at character 6.
            if (macro.Substring(0, 2) != "FF")
            {
                keynum = HexToBin(macro.Substring(0, 2));
                keyrelnum = HexToBin(macro.Substring(3, 2));


                string fbb = "";
                // The press tokens are taken without their trailing space. A leading FB token is
                // lifted out and written in front of the block, so it stays first in the result.
                string current = macro.Substring(6, keynum * 3 - 1);
                if (macro.Substring(6, 2) == "FB")
                {
                    fbb = "FB ";
                    current = macro.Substring(9, (keynum - 1) * 3 - 1);
                }
                string rel = "";
                // Release tokens follow the press tokens and are read only if the release count is
                // above zero.
                if (keyrelnum > 0)
                {
                    rel = macro.Substring(6 + keynum * 3, keyrelnum * 3 - 1);
                }


                // For example, the macro "02 02 04 05 04 05" with the two-key block gives counts
                // 2+6=8, written as "08 08". The result is "08 08 FC 04 A0 02 a b 04 05 FC 04 A0
                // 02 a b 04 05".
                tempmacro = BinToHex((byte)(keynum + a0keynum)) + " " + BinToHex((byte)(keyrelnum + a0keynum)) + " " + fbb + a0macro + current + " " + a0macro + rel;
                tempmacro = tempmacro.Trim();
            }
            else
            {
                // The FF header stores a 16-bit press count in characters 3 and 6, so "FF 01 02"
                // means 256+2=258. The release count is at character 9, and the tokens start at
                // character 12.
                int macroheader = HexToBin(tempmacro.Substring(3, 2));
                int b1 = HexToBin(tempmacro.Substring(6, 2));
                keynum = 256 * macroheader + b1;
                keyrelnum = HexToBin(tempmacro.Substring(9, 2));


                string current = macro.Substring(12, keynum * 3 - 1);
                string fbbr = "";
                if (macro.Substring(12, 2) == "FB")
                {
                    fbbr = "FB ";
                    current = macro.Substring(15, (keynum - 1) * 3 - 1);
                }
                string rel = "";
                if (keyrelnum > 0)
                {
                    rel = macro.Substring(12 + keynum * 3, keyrelnum * 3 - 1);
                }

                // The new press count is split back into a high byte and a low byte, in the same
                // order as it was read.
                byte b3 = (byte)(keynum + a0keynum);
                byte b2 = (byte)((keynum + a0keynum) >> 8);

                tempmacro = "FF " + BinToHex(b2) + " " + BinToHex(b3) + " " + BinToHex((byte)(keyrelnum + a0keynum)) + " " + fbbr + a0macro + current + " " + a0macro + rel;
                tempmacro = tempmacro.Trim();
            }
            return tempmacro;
        }

        /// <summary>
        /// Sends both bank intensities to the device when the first spinner changes.
        /// dontchangergbint is set while the form changes the value itself, so those changes skip
        /// the write and the change marks.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            if (devtype == -1)
                return;

            //only save to file if user made the change, not if we made the change.
            if (dontchangergbint == false)
            {
                if (selecteddevice != -1)
                {
                    // The report is zeroed up to WriteLength so no bytes from an earlier report
                    // are sent.
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                    {
                        wData[i] = 0;
                    }

                    // Devices without RGB backlighting, and RGB devices in legacy mode, take
                    // command 0xBB. RGB devices not in legacy mode take 0xA4 in the other branch.
                    // Both commands carry the two bank values in bytes 2 and 3.
                    if(!(MyCoordsTable[devtype].blavailablergb) || (MyCoordsTable[devtype].blavailablergb && legacybluered))
                    { 

                    wData[0] = 0x00;
                    wData[1] = 0xBB;
                    wData[2] = (byte)(numericUpDown1.Value);
                    wData[3] = (byte)(numericUpDown2.Value);

                    // Seeding the status with 404 makes the write run at least once. The write is
                    // repeated while it returns 404, and any other status ends the loop.
                    int writestat = 404;
                    while (writestat == 404)
                        writestat = devices[selecteddevice].WriteData(wData);

                        // The values are kept in the intensity fields that match the device mode.
                        if (!(MyCoordsTable[devtype].blavailablergb))
                        {
                            bank1intensity = (int)numericUpDown1.Value;
                            bank2intensity = (int)numericUpDown2.Value;
                        }
                        else if (MyCoordsTable[devtype].blavailablergb && legacybluered)
                        {
                            bank1intensityrgb = (int)numericUpDown1.Value;
                            bank2intensityrgb = (int)numericUpDown2.Value;
                        }
                    }
                    else if (MyCoordsTable[devtype].blavailablergb && !legacybluered)
                    {
                        wData[0] = 0x00;
                        wData[1] = 0xA4;
                        wData[2] = (byte)(numericUpDown1.Value);
                        wData[3] = (byte)(numericUpDown2.Value);

                        int writestat = 404;
                        while (writestat == 404)
                            writestat = devices[selecteddevice].WriteData(wData);



                        bank1intensityrgb = (int)numericUpDown1.Value;
                        bank2intensityrgb = (int)numericUpDown2.Value;
                    }
                }

                // Marks the general, backlight and file change flags, and puts an asterisk in the
                // title when a file is open.
                changes = true;
                blchanges = true;
                blchangesfile = true;
                if (selectedfile != "")
                {
                    this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
            }

            // The flag is cleared on every call, so only the first change after the form sets it
            // is skipped.
            dontchangergbint = false;
        }

        /// <summary>
        /// Does the same as the first spinner's handler and sends both spinner values together.
        /// Here the report buffer is zeroed inside each branch rather than before the mode test.
        /// </summary>
        private void numericUpDown2_ValueChanged(object sender, EventArgs e)
        {

            if (dontchangergbint == false)
            {
                if (selecteddevice != -1)
                {
                    

                    if (!(MyCoordsTable[devtype].blavailablergb) || (MyCoordsTable[devtype].blavailablergb && legacybluered))
                    {
                        for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                        {
                            wData[i] = 0;
                        }


                        wData[0] = 0x00;
                        wData[1] = 0xBB;
                        wData[2] = (byte)(numericUpDown1.Value);
                        wData[3] = (byte)(numericUpDown2.Value);

                        int writestat = 404;
                        while (writestat == 404)
                            writestat = devices[selecteddevice].WriteData(wData);


                        if (!(MyCoordsTable[devtype].blavailablergb))
                        {
                            bank1intensity = (int)numericUpDown1.Value;
                            bank2intensity = (int)numericUpDown2.Value;
                        }
                        else if (MyCoordsTable[devtype].blavailablergb && legacybluered)
                        {
                            bank1intensityrgb = (int)numericUpDown1.Value;
                            bank2intensityrgb = (int)numericUpDown2.Value;
                        }
                    }
                    else if (MyCoordsTable[devtype].blavailablergb && !legacybluered)
                    {
                        for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                        {
                            wData[i] = 0;
                        }
                        wData[0] = 0x00;
                        wData[1] = 0xA4;
                        wData[2] = (byte)(numericUpDown1.Value);
                        wData[3] = (byte)(numericUpDown2.Value);

                        int writestat = 404;
                        while (writestat == 404)
                            writestat = devices[selecteddevice].WriteData(wData);

                        bank1intensityrgb = (int)numericUpDown1.Value;
                        bank2intensityrgb = (int)numericUpDown2.Value;
                    }
                }

                changes = true;
                blchanges = true;
                blchangesfile = true;
                if (selectedfile != "")
                {
                    this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
                }
            }

            dontchangergbint = false;
        }




        /// <summary>
        /// Leaves the backlighting panel. If there are unsaved backlight changes, the user is asked
        /// first: Yes saves them to the device, No discards them, and Cancel stays on the panel.
        /// </summary>
        private void BtnBLDone_Click(object sender, EventArgs e)
        {
            if (blchanges == true)
            {

                DialogResult result = MessageBox.Show("There are unwritten backlighting changes. Would you like to save them to the device?", title, MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Yes)
                {
                    // The save handler runs first, and then the flag is cleared so the prompt does
                    // not appear again.
                    BtnSaveBacklighting_Click(this, null);
                    blchanges = false;
                }
                else if (result == DialogResult.No)
                {
                    blchanges = false;
                }
                else if (result == DialogResult.Cancel)
                {
                    return;
                }


            }


            // The macro panel is shown again. currentcid is set to -1 and the lists are emptied,
            // so no button stays selected.
            groupBox1.Visible = true;
            groupBox13.Visible = false;
            groupBox14.Visible = false;
            savetoolStripButton.ToolTipText = "Save macros to device";
            pictureBox1.Refresh();
            System.Windows.Forms.Application.DoEvents();
            groupBox1.Text = "Macro - Select a button to program";
            groupBox1.Enabled = false;
            LblInstruction.Text = "Click on a button to program it.";
            currentcid = -1;
            listBox2.Items.Clear();
            listBox3.Items.Clear();
            richTextBox2.Text = "";
            AllChecksOff(ChkRecord);
            ShowIcons();

        }

      /// <summary>
      /// Opens the application's folder under local application data. GetDirectoryName on a path
      /// that ends with a separator returns that folder itself.
      /// </summary>
      private void exploreToolStripMenuItem_Click(object sender, EventArgs e)
      {
          
          OpenWithShell(Path.GetDirectoryName(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolbeTor"), "X-keys Basic Setup" + Path.DirectorySeparatorChar)));
                
      }

      private void duplicateModeToolStripMenuItem_Click(object sender, EventArgs e)
      {
          // Turning the mode on first runs the open handler, then disables the backlighting,
          // large-key and read-device menu items.
          if (duplicateModeToolStripMenuItem.Checked)
          {
              openToolStripMenuItem_Click(this, null);
              backlightingToolStripMenuItem.Enabled = false;
              largeKeySetupToolStripMenuItem.Enabled = false;
              readDeviceToolStripMenuItem.Enabled = false;
          }
          else
          {
              // Turning the mode off re-enables backlighting and large-key setup only if the
              // backlights2 and largekeyavailable flags allow them. Read-device is always
              // re-enabled.
              if (backlights2)
              {
                  backlightingToolStripMenuItem.Enabled = true;
              }

              if (largekeyavailable)
              {
                  largeKeySetupToolStripMenuItem.Enabled = true;
              }
              readDeviceToolStripMenuItem.Enabled = true;
          }
      }

      /// <summary>
      /// Returns every device layout slot and every macro entry to an empty state, using -1 as the
      /// marker for unset numbers and "" for unset text.
      /// </summary>
      private void ResetCoordsAndMacroTables()
      {
          //initialize coordsstuff
          for (int i = 0; i < MAX_DEVICES; i++)
          {
              MyCoordsTable[i].macrotablelen = -1;
              MyCoordsTable[i].sizeofeeprom = -1;
              MyCoordsTable[i].keymapstart = -1;
              MyCoordsTable[i].layer2offset = -1;
              MyCoordsTable[i].handle = -1;
              MyCoordsTable[i].unitid = -1;
              MyCoordsTable[i].maxcols = -1;
              MyCoordsTable[i].defaultep = 0;
              MyCoordsTable[i].graphiczoom = 1;
              // endpoints, bank1 and bank2 are allocated again here. The x1 to y2p, sc,
              // buttonnames, bank1rgb, bank2rgb, sctocid and epid arrays are only filled, so they
              // must already exist.
              MyCoordsTable[i].endpoints = new END_PTS[MAX_EP];
              MyCoordsTable[i].description = "";
              MyCoordsTable[i].bank1 = new int[MAX_CID];
              MyCoordsTable[i].bank2 = new int[MAX_CID];
              MyCoordsTable[i].multikey = false;
              MyCoordsTable[i].locking = -1;
              for (int j = 0; j < MAX_CID; j++)
              {

                  MyCoordsTable[i].x1[j] = -1;
                  MyCoordsTable[i].y1[j] = -1;
                  MyCoordsTable[i].x2[j] = -1;
                  MyCoordsTable[i].y2[j] = -1;
                  MyCoordsTable[i].x2p[j] = -1;
                  MyCoordsTable[i].y2p[j] = -1;
                  MyCoordsTable[i].sc[j] = -1;
                  MyCoordsTable[i].buttonnames[j] = "";

                  MyCoordsTable[i].bank1[j] = -1;
                  MyCoordsTable[i].bank2[j] = -1;

                  MyCoordsTable[i].bank1rgb[j] = -1;
                  MyCoordsTable[i].bank2rgb[j] = -1;


              }
              // sctocid is indexed by scan code and so runs to MAX_SC. The per-button arrays run
              // to MAX_CID.
              for (int j = 0; j < MAX_SC; j++)
              {
                  MyCoordsTable[i].sctocid[j] = -1;
              }
              for (int j = 0; j < MAX_EP; j++)
              {
                  MyCoordsTable[i].endpoints[j].consumer = false;
                  MyCoordsTable[i].endpoints[j].epbyte = 0;
                  MyCoordsTable[i].endpoints[j].pid = 65535;
                  MyCoordsTable[i].endpoints[j].epname = new string[10];
                  for (int k = 0; k < 10; k++)
                  {
                      MyCoordsTable[i].endpoints[j].epname[k] = "";
                      MyCoordsTable[i].endpoints[j].epid[k] = -1;
                  }

              }

          }

          // Every macro slot is emptied and its type and bank fields are set to -1.
          for (int i = 0; i < MAX_SC; i++)
          {
              MyMacroTable[i].description = "";
              MyMacroTable[i].macroj = "";
              MyMacroTable[i].macrojraw = "";
              MyMacroTable[i].macrotype = -1;
              MyMacroTable[i].written = "";
              MyMacroTable[i].bank1 = -1;
              MyMacroTable[i].bank2 = -1;

          }
      }

      /// <summary>
      /// Checks whether the device moves the cursor. locked starts true and becomes false only when
      /// the check passes, so it stays true when mouseep is false.
      /// </summary>
      private void ReflectorTest()
      {
          locked = true;

          if (mouseep == true)
          {
              int mousex = System.Windows.Forms.Cursor.Position.X;
              int mousey = System.Windows.Forms.Cursor.Position.Y;
              int writestat = 0;
              for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
              {
                  wData[i] = 0;
              }


              // Two 0xCB reports are sent, the first with 50 in bytes 3 and 4 and the second with
              // zeros. Each report is zeroed first and retried while the write returns 404.
              wData[0] = 0x00;
              wData[1] = 0xCB;
              wData[2] = 0x00;
              wData[3] = (byte)(50);
              wData[4] = (byte)(50);
              wData[5] = 0;
              wData[6] = 0;
              writestat = 404;
              while (writestat == 404)
                  writestat = devices[selecteddevice].WriteData(wData);


              for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
              {
                  wData[i] = 0;
              }

              wData[0] = 0x00;
              wData[1] = 0xCB;
              wData[2] = 0x00;
              wData[3] = (byte)(0);
              wData[4] = (byte)(0);
              wData[5] = 0;
              wData[6] = 0;
              writestat = 404;
              while (writestat == 404)
                  writestat = devices[selecteddevice].WriteData(wData);


              // After a one-second wait, the check passes only if the cursor has moved more than
              // 50 pixels to the right of and below where it started.
              Thread.Sleep(1000);

              if (System.Windows.Forms.Cursor.Position.X > mousex + 50 && System.Windows.Forms.Cursor.Position.Y > mousey + 50)
              {
                  locked = false;

              }
              else
              {
                  locked = true;
              }

          }
      }

    }

  }
