/*
 * Decodes and rewrites key-macro strings stored in MyMacroTable. In these strings each byte is a
 * two-digit hex token followed by a space, and a header gives the press and release byte counts:
 * one byte each, or FF followed by a 16-bit press count and a release byte. LoadHidCodes strips
 * focus-lock blocks with RemoveA0Macro, splits the current key's macro into press and release code
 * lists and sets the repeat and separation boxes. LoadHidCodesToListBox then turns those lists
 * into the text of the two keystroke boxes. RemoveFCMacros, RemoveLCDMacros and RemoveA0Macro each
 * split a macro into its parts, cut command blocks out and rebuild the header from the lowered
 * counts; RemoveLCDMacros also copies display text and flags into the key's table entry as it
 * goes. The remaining methods load the device's background image from its configuration folder,
 * check backlight settings, read game-button and repeat markers and show the key's description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using PIEHid32Net;

namespace TellaNor
{
    public partial class Form1 : Form, PIEHid32Net.PIEDataHandler, PIEHid32Net.PIEErrorHandler
    {
        /// <summary>
        /// Fills hidcodespress and hidcodesrelease from the macro of key currentsc, which must be a
        /// valid table index, and sets the repeat and separation boxes to match. Both lists and
        /// both boxes are emptied first, so an empty macro leaves them empty. FE and FD steps are
        /// stored with their value, as in "FE 04"; other codes are stored as single tokens such as
        /// "2C".
        /// </summary>
        private void LoadHidCodes()
        {
            listBox2.Items.Clear();
            listBox3.Items.Clear();
            hidcodespress.Clear();
            hidcodesrelease.Clear();
            // Focus-lock blocks are removed before decoding, so they never reach the lists;
            // RemoveA0Macro returns "" for a header-only macro, which ends the method here.
            string str = this.RemoveA0Macro(MyMacroTable[currentsc].macroj.Trim(), currentsc);
            if (str.Trim() == "")
            {
                return;
            }
            // we have good data
            int totalj, releasecount;
            // In the FF form the press count is 16-bit: "FF 01 2C 00 ..." gives totalj = 256*1 +
            // 44 = 300 and releasecount 0. Each Remove(0, 2) followed by Trim drops one token and
            // its space.
            if (str.Substring(0, 2).ToUpper() == "FF")
            {
                str = str.Remove(0, 2).Trim();
                byte high = HexToBin(str.Substring(0, 2));
                str = str.Remove(0, 2).Trim();
                byte low= HexToBin(str.Substring(0, 2));
                totalj = (256 * high ) + low;
                str = str.Remove(0, 2).Trim();
                // The release count is only used to decide the separation box; the release part is
                // simply whatever follows the press bytes.
                releasecount = HexToBin(str.Substring(0, 2));
                str = str.Remove(0, 2).Trim();
            }
            else
            {
                totalj = HexToBin(str.Substring(0, 2));
                str = str.Remove(0, 2).Trim();
                releasecount = HexToBin(str.Substring(0, 2));
                str = str.Remove(0, 2).Trim();
            }
            // An FB right after the header marks a repeating macro. It is included in the press
            // count, so totalj is lowered to match the codes that follow it.
            if (str.Substring(0, 2).ToUpper() == "FB")
            {
                // changeitchk is false only while ChkRepeat is set from here and is restored right
                // after.
                changeitchk = false;
                ChkRepeat.Checked = true;
                changeitchk = true;
                ChkSeparation.Checked = false;
                str = str.Remove(0, 2).Trim();
                totalj--;
            }
            else
            {
                changeitchk = false;
                ChkRepeat.Checked = false;
                changeitchk = true;
            }
            ChkSeparation.Checked = false;
            // Separation is only shown when there is a release part. With fewer than two press
            // bytes it is always set. Otherwise offset 3*totalj-6 is the second-to-last press byte
            // (totalj 4 gives offset 6, the third token), and the box stays clear when that byte
            // is FE.
            if (releasecount != 0)
            {
                if (totalj < 2)
                {
                    ChkSeparation.Checked = true;
                }
                else
                {
                    int x = 3 * totalj;
                    int y = (3 * totalj) - 6;
                    if ((y + 2 < x) && (str.Substring(y, 2).ToUpper() != "FE"))
                    {
                        ChkSeparation.Checked = true;
                    }
                }
            }

            // Codes are only split into the lists when the first code after the header is below E8
            // or is FD; any other leading code leaves both lists empty, though the boxes above are
            // still set.
            int firstcode = HexToBin(str.Substring(0, 2));
            if ((firstcode < 0xE8) || (firstcode == 0xfd))
            {
                // part one is the keystrokes
                string jstring;
                string rstring;

                if (totalj > 0)
                {
                    // totalj tokens take 3*totalj-1 characters without their trailing space, so 3
                    // tokens give 8; whatever follows, once trimmed, is the release part.
                    jstring = str.Substring(0, 3 * totalj - 1);
                    str = str.Remove(0, 3 * totalj - 1);
                    rstring = str.Trim(); ;
                }
                else
                {
                    jstring = "";
                    rstring = str.Trim(); ;
                }
                while (jstring.Length > 0)
                {
                    // FE and FD steps carry one value byte and are stored with it as one
                    // five-character entry such as "FD 0A". Any other code is stored alone.
                    if (jstring.Substring(0, 2) == "FE" || jstring.Substring(0, 2) == "FD")
                    {
                        hidcodespress.Add(jstring.Substring(0, 5));
                        if (jstring.Length > 5)
                        {
                            jstring = jstring.Substring(5, jstring.Length - 5).Trim();
                        }
                        else
                        {
                            jstring = "";
                        }
                    }
                    else
                    {
                        // A bare code is two characters; Substring(3) skips it together with the
                        // separating space.
                        hidcodespress.Add(jstring.Substring(0, 2));
                        if (jstring.Length > 2)
                        {
                            jstring = jstring.Substring(3, jstring.Length - 3).Trim();
                        }
                        else
                        {
                            jstring = "";
                        }
                    }
                }
                while (rstring.Length > 0)
                {
                    // The release walk checks the remaining length before each Substring, so a
                    // step cut short at the end of the release part is not stored.
                    if (rstring.Substring(0, 2) == "FE" || rstring.Substring(0, 2) == "FD")
                    {
                        if (rstring.Length >= 5)
                        {
                            hidcodesrelease.Add(rstring.Substring(0, 5));
                        }
                        if (rstring.Length > 5)
                        {
                            rstring = rstring.Substring(5, rstring.Length - 5).Trim();
                        }
                        else
                        {
                            rstring = "";
                        }
                    }
                    else
                    {
                        if (rstring.Length >= 2)
                        {
                            hidcodesrelease.Add(rstring.Substring(0, 2));
                        }
                        if (rstring.Length > 2)
                        {
                            rstring = rstring.Substring(3, rstring.Length - 3).Trim();
                        }
                        else
                        {
                            rstring = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds both keystroke boxes from hidcodespress and hidcodesrelease, so LoadHidCodes
        /// must run first. Key codes are mapped through hidtoscan and then scantochar. FE entries
        /// get "↑", bare codes get "↓" and FD entries are shown as a delay.
        /// </summary>
        private void LoadHidCodesToListBox()
        {
            keystrokes[0].Items.Clear();
            keystrokes[1].Items.Clear();
            // fill lists for key press
            for (int i = 0; i < hidcodespress.Count; i++)
            {
                string str = "";
                if (hidcodespress[i].StartsWith("FE"))
                {
                    byte b = HexToBin(hidcodespress[i].Substring(3, 2));
                    // hidtoscan values above 255 are lowered by 128 before they index scantochar;
                    // for example, 300 looks up entry 172.
                    int a = hidtoscan[b];
                    if (hidtoscan[b] > 255) { a = a - 128; }
                    str = scantochar[a];
                    str = str + " ↑";
                }
                else if (hidcodespress[i].Substring(0, 2) == "FD")
                {
                    int j = 0;
                    // Count() counts characters here. A two-character "FD" entry takes its value
                    // from the next entry, and i is advanced so that entry is not also shown as a
                    // key. The value is in tens of milliseconds: "FD 0A" gives 10*10 = 100 [msec].
                    if (hidcodespress[i].Count() == 2)
                    {
                        j = HexToBin(hidcodespress[i + 1]) * 10;
                        i++;
                    }
                    else
                    {
                        j = HexToBin(hidcodespress[i].Substring(3, 2)) * 10;
                    }
                    str = (j.ToString() + " [msec]");
                }
                else
                {
                    byte b = HexToBin(hidcodespress[i]);
                    int a = hidtoscan[b];
                    if (hidtoscan[b] > 255) { a = a - 128; }
                    str = scantochar[a];
                    str = str + " ↓";
                }
                keystrokes[0].Items.Add(str);
                // selectedlistbox points at the press box as soon as any press entry is shown.
                selectedlistbox = 0;
            }
            // scroll to bottom to show last item
            if (keystrokes[0].SelectedIndex == -1)
            {   // no need to scroll to bottom if item selected
                keystrokes[0].TopIndex = keystrokes[0].Items.Count - 1;
            }
            // The release box uses the same mapping, except that an FD entry here is always read
            // from its own five characters.
            for (int i = 0; i < hidcodesrelease.Count; i++)
            {
                string str;
                if (hidcodesrelease[i].StartsWith("FE"))
                {
                    byte b = HexToBin(hidcodesrelease[i].Substring(3, 2));
                    int a = hidtoscan[b];
                    if (hidtoscan[b] > 255) { a = a - 128; }
                    str = scantochar[a];
                    str = str + " ↑";
                }
                else if (hidcodesrelease[i].Substring(0, 2) == "FD")
                {
                    int j = HexToBin(hidcodesrelease[i].Substring(3, 2)) * 10;
                    str = (j.ToString() + " [msec]");
                }
                else
                {
                    byte b = HexToBin(hidcodesrelease[i]);
                    int a = hidtoscan[b];
                    if (hidtoscan[b] > 255) { a = a - 128; }
                    str = scantochar[a];
                    str = str + " ↓";
                }
                keystrokes[1].Items.Add(str);
            }
        }

        /// <summary>
        /// Reports whether the token at character 6 is FB. That is the first code after a
        /// one-byte-per-count header, where LoadHidCodes also looks for the repeat marker. The
        /// macro needs at least 8 characters.
        /// </summary>
        private bool CheckForRepeat(string macroj)
        {
            // scan for FB
            bool repeat = false;
            macroj = macroj.ToUpper();
            if (macroj.Substring(6, 2) == "FB")
            {
                repeat = true;
            }
            return repeat;
        }

        /// <summary>
        /// Returns the macro with every FC command block removed from both parts and the counts
        /// lowered to match; an empty or "00 00" macro comes back unchanged. Blocks are found with
        /// FindFCBlock, so an FC that is another step's value byte is left in place. The result is
        /// uppercase.
        /// </summary>
        private string RemoveFCMacros(string thismacro)
        {
            string macr = thismacro.ToUpper().Trim();
            if ((macr.Trim() == "") || (macr.Trim() == "00 00"))
            {
                return thismacro;
            }
            // totalr read here only holds for the one-byte header; in the FF form the second token
            // is the high count byte, so both counts are read again below.
            int totalj = HexToBin(macr.Substring(0, 2));
            int totalr = HexToBin(macr.Substring(3, 2));

            string j = "";
            string r = "";

            if (totalj == 255)
            {
                int hi = HexToBin(macr.Substring(3, 2));
                int lo = HexToBin(macr.Substring(6, 2));
                totalj = 256 * hi + lo;
                totalr = HexToBin(macr.Substring(9, 2));
                // With no release part the press text has no trailing space and is one character
                // shorter: 3*totalj-1 instead of 3*totalj.
                if (totalr == 0)
                {
                    j = macr.Substring(12, 3 * totalj - 1);
                    j = j.Trim();
                }
                else
                {
                    j = macr.Substring(12, 3 * totalj);
                    r = macr.Substring(3 * totalj + 12, 3 * totalr - 1);
                    j = j.Trim();
                    r = r.Trim();
                }
            }
            else if (totalr == 0)
            {
                // One-byte form: press bytes start at character 6. With a release part, the press
                // text keeps its trailing space and the release part starts at 3*totalj+6; two
                // press bytes put it at 12.
                j = macr.Substring(6, 3 * totalj - 1);
                j = j.Trim();
            }
            else
            {
                j = macr.Substring(6, 3 * totalj);
                r = macr.Substring(3 * totalj + 6, 3 * totalr - 1);
                j = j.Trim();
                r = r.Trim();
            }

            int pos;
            for (pos = FindFCBlock(j); pos != -1;)
            {
                // An FC block is FC, a length byte and that many bytes, len+2 tokens in all. With
                // tokens after it, 3*(len+2) characters include the trailing space; at the end of
                // the part there is none, hence 3*len-1+6. Example: "05 00 FC 03 D0 01 01" gives j
                // of 14 characters and len 3; 14 is not above 0+9+6, so 14 characters go and
                // totalj drops from 5 to 0.
                int len = HexToBin(j.Substring(pos + 3, 2));
                if (j.Length > (pos + (3 * len) + 6))
                {
                    j = j.Remove(pos, (3 * len) + 6);
                    totalj = totalj - (len + 2);
                }
                else
                {
                    j = j.Remove(pos, (3 * len) - 1 + 6);
                    totalj = totalj - (len + 2);
                }
                j = j.Trim();
                pos = FindFCBlock(j);
            }
            // The release part is handled the same way, lowering totalr.
            for (pos = FindFCBlock(r); pos != -1;)
            {
                int len = HexToBin(r.Substring(pos + 3, 2));
                if (r.Length > (pos + (3 * len) + 6))
                {
                    r = r.Remove(pos, (3 * len) + 6);
                    totalr = totalr - (len + 2);
                }
                else
                {
                    r = r.Remove(pos, (3 * len) - 1 + 6);
                    totalr = totalr - (len + 2);
                }
                r = r.Trim();
                pos = FindFCBlock(r);
            }

            string newmacro = "";
            // A press count above 254 cannot share the one-byte form with the FF marker. The high
            // byte is written first. So 300 (0x012C) is written as "FF 01 2C", matching the order
            // it is read in.
            if (totalj > (254))
            {
                byte low = (byte)(totalj);
                byte high = (byte)(totalj >> 8);
                newmacro = "FF " + BinToHex(high) + " " + BinToHex(low) + " " + BinToHex((byte)totalr) + " " + j + " " + r;
            }
            else
            {
                newmacro = BinToHex((byte)totalj) + " " + BinToHex((byte)totalr) + " " + j + " " + r;
            }
            return newmacro;
        }

        /// <summary>
        /// Finds the first FC block in a press or release part, walking it step by step, or returns
        /// -1. An FC that is the value of the step before it, such as the delay in "FD FC" or the
        /// motion in "F4 FC", is stepped over with that step.
        /// </summary>
        private int FindFCBlock(string part)
        {
            // pos always lands on the start of a token: each pass moves 3 characters, plus 3 for
            // each value byte skipped below. The loop ends once fewer than two characters remain.
            for (int pos = 0; pos + 2 <= part.Length; pos += 3)
            {
                string code = part.Substring(pos, 2);
                if (code == "FC")
                {
                    return pos;
                }
                // The value bytes that follow each step code, as the macro builders write them.
                if (new[] { "FD", "FE", "F0", "F4", "F5", "F7", "E8", "EA", "EB", "ED", "EE", "EF" }.Contains(code))
                {
                    pos += 3;
                }
                else if (code == "E9" || code == "EC")
                {
                    // E9 and EC carry two value bytes, so 6 extra characters are skipped.
                    pos += 6;
                }
                else if (code == "F3")
                {
                    // F3 carries four value bytes, so 12 extra characters are skipped.
                    pos += 12;
                }
            }
            return -1;
        }

        /// <summary>
        /// Pulls the display commands out of a macro and records them in MyMacroTable[sc].
        /// LCDSpecialFunction is 0 for line writes, 1 for the F1 text form, 2 for clear, 3 for the
        /// lone green-LED macro and 4 for D1; text goes into the LCDline fields. Later checks
        /// overwrite a value set by earlier ones, but 0 is only set while the value is still -1.
        /// The rebuilt macro is returned, or "" when only the header is left.
        /// </summary>
        private string RemoveLCDMacros(string thismacro, int sc)
        {   // parse FC out of string first
            // [00] total release length (16 bit)
            // FC 03 D0 01 01 - green led command
            // D1 turn off green led command
            // CE line write command option
            // F1 set cursor position option
            // CF clear LCD command
            if (!LCDavailable)
            {
                return thismacro;
            }

            // The empty and "00 00" checks use the uppercased, trimmed copy, so the value returned
            // there can differ from the input in case and spacing.
            string macr = thismacro.ToUpper().Trim();
            if ((macr == "") || (macr == "00 00"))
            {
                return macr;
            }
            // Header parsing matches RemoveFCMacros; in the FF form totalr is read again from
            // token 3.
            int totalj = HexToBin(macr.Substring(0, 2));
            int totalr = HexToBin(macr.Substring(3, 2));

            string j = "";
            string r = "";

            if (totalj == 255)      // 0xFF (255) followed by hi and lo bytes
            {
                int hi = HexToBin(macr.Substring(3, 2));
                int lo = HexToBin(macr.Substring(6, 2));
                totalj = 256 * hi + lo;
                totalr = HexToBin(macr.Substring(9, 2));
                if (totalr == 0)
                {
                    j = macr.Substring(12, 3 * totalj - 1);
                    j = j.Trim();
                }
                else
                {
                    j = macr.Substring(12, 3 * totalj);
                    r = macr.Substring(3 * totalj + 12, 3 * totalr - 1);
                    j = j.Trim();
                    r = r.Trim();
                }
            }
            else if (totalr == 0)   // no FF
            {
                j = macr.Substring(6, 3 * totalj - 1);
                j = j.Trim();
            }
            else
            {
                j = macr.Substring(6, 3 * totalj);
                r = macr.Substring(3 * totalj + 6, 3 * totalr - 1);
                j = j.Trim();
                r = r.Trim();
            }

            bool removeit = false;
            // A press part holding only this 3-token block is emptied and the key is marked
            // text-only with macrotype 900. Otherwise the block is cut together with its trailing
            // or leading space, so the rest keeps single spaces. Replace removes every copy, while
            // totalj drops by 3 for each of the two spaced forms found.
            int pos = j.IndexOf("FC 01 CF");    // clear LCD
            if (pos != -1)
            {
                removeit = true;
                MyMacroTable[sc].LCDSpecialFunction = 2;
                if (totalj > 3)
                {
                    pos = j.IndexOf("FC 01 CF ");
                    if (pos != -1)
                    {
                        j = j.Replace("FC 01 CF ", string.Empty);
                        totalj = totalj - 3;
                    }
                    pos = j.IndexOf(" FC 01 CF");
                    if (pos != -1)
                    {
                        j = j.Replace(" FC 01 CF", string.Empty);
                        totalj = totalj - 3;
                    }
                }
                else
                {
                    j = "";
                    totalj = 0;
                    MyMacroTable[sc].macrotype = 900;
                }
            }

            bool removeit2 = false;
            // Compares the input exactly as passed in, before uppercasing or trimming. Here the
            // whole press part is the 5-token green-LED block, so dropping it leaves totalj at 0.
            if (thismacro == "05 00 FC 03 D0 01 01")
            {
                removeit2 = true;
                MyMacroTable[sc].LCDSpecialFunction = 3;
                MyMacroTable[sc].macrotype = 900;
                totalj = totalj - 5;    // set to zero LEN too
                j = "";
            }
            // Any other macro containing this block only raises removeit2; the block is not cut at
            // this point.
            pos = thismacro.IndexOf("FC 03 D0 01 01");
            if (pos != -1)
            {
                removeit2 = true;
            }
            
            bool removeit3 = false;
            // Handled like the clear command above, but with LCDSpecialFunction 4.
            pos = j.IndexOf("FC 01 D1");
            if (pos != -1)
            {
                removeit3 = true;
                MyMacroTable[sc].LCDSpecialFunction = 4;
                if (totalj > 3)
                {
                    pos = j.IndexOf("FC 01 D1 ");
                    if (pos != -1)
                    {
                        j = j.Replace("FC 01 D1 ", string.Empty);
                        totalj = totalj - 3;
                    }
                    pos = j.IndexOf(" FC 01 D1");
                    if (pos != -1)
                    {
                        j = j.Replace(" FC 01 D1", string.Empty);
                        totalj = totalj - 3;
                    }
                }
                else
                {
                    j = "";
                    totalj = 0;
                    MyMacroTable[sc].macrotype = 900;
                }
            }

             // need this second version to determine a day or night macro only
            bool removeit1 = false;
            // The F1 form is recognised by an F1 token with FC two tokens before it ("FC nn F1");
            // pos > 5 keeps pos-6 inside the string. removeit1 covers the press part and
            // removeit1r the release part.
            pos = j.IndexOf("F1");
            if ((pos > 5) && (j.Substring(pos - 6, 2).ToUpper() == "FC"))
            {
                removeit1 = true;
            }
            bool removeit1r = false;
            int posr = r.IndexOf("F1");
            if ((posr > 5) && (r.Substring(posr - 6, 2).ToUpper() == "FC"))
            {
                removeit1r = true;
            }
            if ((removeit1) && (!removeit1r))
            {
                MyMacroTable[sc].LCDSpecialFunction = 1;
                int len = HexToBin(j.Substring(pos + 3, 2));
                int linepos = pos + 6 + (len * 3) + 6;
                int addr = HexToBin(j.Substring(linepos + 3, 2));
                int linenum = HexToBin(j.Substring(linepos + 6, 2));
                string temp = "";
                for (int i = 0; i < addr-2; i++)
                {
                    int widthpos = i * 3 + linepos + 12;
                    // Each text byte is used as a character code, so 41 becomes 'A'.
                    temp += Convert.ToChar(HexToBin(j.Substring(widthpos, 2)));
                }
                switch (linenum)
                {
                    case 0:
                        MyMacroTable[sc].LCDline1press = temp;
                        break;
                    case 1:
                        MyMacroTable[sc].LCDline2press = temp;
                        break;
                    default:
                        break;
                }
                string temp2;
                // The text block runs from two tokens before linepos for addr+4 tokens, with its
                // trailing space unless it ends the part; addr 5 removes 27 characters, or 26 at
                // the end. totalj then drops by addr+4 here and by 4 more for the "FC nn F1 yy"
                // prefix.
                if (j.Length > linepos + (addr * 3) - 1 + 6)
                {
                    temp2 = j.Substring(linepos - 6, (addr * 3) + 12);
                }
                else
                {
                    temp2 = j.Substring(linepos - 6, (addr * 3) + 12 - 1);
                }
                j = j.Replace(temp2, string.Empty);

                totalj = totalj - (addr+4);
                linepos = j.IndexOf("F1");
                // The prefix is matched with a trailing space, so it is only cut when something
                // follows it.
                string str = "FC "+ j.Substring(linepos - 3, 2) + " F1 " + j.Substring(linepos + 3, 2) + " ";
                j = j.Replace(str, string.Empty);
                j = j.Trim();
                totalj = totalj - 4;
            }
            else if ((removeit1) || (removeit1r))
            {
                // Both parts use the F1 form. Here the text block is found at the first F2 token
                // rather than at the computed offset. Counts are recomputed from string length at
                // three characters per token, so 12 characters give 4.
                if ((removeit1r) && (removeit1))
                {
                    MyMacroTable[sc].LCDSpecialFunction = 1;
                    int len = HexToBin(j.Substring(pos + 3, 2));
                    int linepos = pos + 6 + (len * 3) + 6;
                    linepos = j.IndexOf("F2");
                    int addr = HexToBin(j.Substring(linepos + 3, 2));
                    int linenum = HexToBin(j.Substring(linepos + 6, 2));
                    string temp = "";
                    for (int i = 0; i < addr - 2; i++)
                    {
                        int widthpos = i * 3 + linepos + 12;
                        temp += Convert.ToChar(HexToBin(j.Substring(widthpos, 2)));
                    }
                    switch (linenum)
                    {
                        case 0:
                            MyMacroTable[sc].LCDline1press = temp;
                            break;
                        case 1:
                            MyMacroTable[sc].LCDline2press = temp;
                            break;
                        default:
                            break;
                    }
                    string temp2;
                    if (j.Length > linepos + (addr * 3) - 1 + 6)
                    {
                        temp2 = j.Substring(linepos - 6, (addr * 3) + 12);
                    }
                    else
                    {
                        temp2 = j.Substring(linepos - 6, (addr * 3) + 12 - 1);
                    }
                    j = j.Replace(temp2, string.Empty);

                    totalj = totalj - (addr + 4);

                    totalj = j.Length / 3;  // don't like hardcode, but best way to get array size here

                    linepos = j.IndexOf("F1");
                    string str = "FC " + j.Substring(linepos - 3, 2) + " F1 " + j.Substring(linepos + 3, 2) + " ";
                    // An AB token right after the four-token prefix is cut together with it.
                    if (j.Substring(linepos+6,2).ToUpper() == "AB")
                    {
                        str = "FC " + j.Substring(linepos - 3, 2) + " F1 " + j.Substring(linepos + 3, 2) + " AB ";
                    }
                    j = j.Replace(str, string.Empty);
                    totalj = j.Length / 3;  // don't like hardcode, but best way to get array size here
                    j = j.Trim();

                    // The release part is expected to hold the green-LED block. It is cut with its
                    // trailing space and totalr drops by its 5 tokens before the release text is
                    // read into the release line fields.
                    r = r.Replace("FC 03 D0 01 01 ", string.Empty);
                    r = r.Trim();
                    totalr = totalr - 5;

                    posr = r.IndexOf("F1");
                    len = HexToBin(r.Substring(posr + 3, 2));
                    linepos = posr + 6 + (len * 3);
                    linepos = r.IndexOf("F2");
                    addr = HexToBin(r.Substring(linepos + 3, 2));
                    linenum = HexToBin(r.Substring(linepos + 6, 2));
                    temp = "";
                    for (int i = 0; i < addr - 2; i++)
                    {
                        int widthpos = i * 3 + linepos + 12;
                        temp += Convert.ToChar(HexToBin(r.Substring(widthpos, 2)));
                    }
                    switch (linenum)
                    {
                        case 0:
                            MyMacroTable[sc].LCDline1release = temp;
                            break;
                        case 1:
                            MyMacroTable[sc].LCDline2release = temp;
                            break;
                        default:
                            break;
                    }
                    if (r.Length > linepos + (addr * 3) - 1 + 6)
                    {
                        temp2 = r.Substring(linepos - 6, (addr * 3) + 12);
                    }
                    else
                    {
                        temp2 = r.Substring(linepos - 6, (addr * 3) + 12 - 1);
                    }
                    r = r.Replace(temp2, string.Empty);

                    // After the release text block is cut, totalr is recomputed from the length in
                    // the same way as totalj above.
                    totalr = r.Length / 3;
                    linepos = r.IndexOf("F1");
                    str = "FC " + r.Substring(linepos - 3, 2) + " F1 " + r.Substring(linepos + 3, 2) + " ";
                    if (r.Substring(linepos + 6, 2).ToUpper() == "AB")
                    {
                        str = "FC " + r.Substring(linepos - 3, 2) + " F1 " + r.Substring(linepos + 3, 2) + " AB ";
                    }
                    r = r.Replace(str, string.Empty);
                    totalr = r.Length / 3;
                    r = r.Trim();
                }
            }

            bool removeit4 = false;
            pos = j.IndexOf("FC 13 CE");
            while (pos != -1)
            {
                removeit4 = true;
                if (MyMacroTable[sc].LCDSpecialFunction == -1)
                {
                    MyMacroTable[sc].LCDSpecialFunction = 0;
                }
                int len = HexToBin(j.Substring(pos + 3, 2));
                int linenum = HexToBin(j.Substring(pos + 9, 2));
                string str = "";
                for (int i = 0; i < len - 3; i++)
                {
                    int widthpos = (i * 3) + pos + 15;
                    char ch = Convert.ToChar(HexToBin(j.Substring(widthpos, 2)));
                    string temp = ch.ToString();
                    str += temp;
                }
                if (linenum == 0)
                {
                    MyMacroTable[sc].LCDline1press = str;
                }
                else
                {
                    MyMacroTable[sc].LCDline2press = str;
                }
                // The removal length follows the same rule as in RemoveFCMacros: 63 characters for
                // a 0x13 block with tokens after it, 62 at the end of the part.
                if (j.Length > pos + (3 * len) + 6)
                {
                    j = j.Remove(pos, (3 * len) + 6);
                    totalj = totalj - (len + 2);
                }
                else
                {
                    j = j.Remove(pos, (3 * len) - 1 + 6);
                    totalj = totalj - (len + 2);
                }
                j = j.Trim();
                pos = j.IndexOf("FC 13 CE");
            }

            // Line writes in the release part fill the release line fields instead.
            posr = r.IndexOf("FC 13 CE");     // some exist with this
            while (posr != -1)
            {
                removeit4 = true;
                if (MyMacroTable[sc].LCDSpecialFunction == -1)
                {
                    MyMacroTable[sc].LCDSpecialFunction = 0;
                }
                int len = HexToBin(r.Substring(posr + 3, 2));
                int linenum = HexToBin(r.Substring(posr + 9, 2));
                string str = "";
                for (int i = 0; i < len - 3; i++)
                {
                    int widthpos = (i * 3) + posr + 15;
                    char ch = Convert.ToChar(HexToBin(r.Substring(widthpos, 2)));
                    string temp = ch.ToString();
                    str += temp;
                }
                if (linenum == 0)
                {
                    MyMacroTable[sc].LCDline1release = str;
                }
                else
                {
                    MyMacroTable[sc].LCDline2release = str;
                }

                if (r.Length > posr + (3 * len) + 6)
                {
                    r = r.Remove(posr, (3 * len) + 6);
                    totalr = totalr - (len + 2);
                }
                else
                {
                    r = r.Remove(posr, (3 * len) - 1 + 6);
                    totalr = totalr - (len + 2);
                }
                r = r.Trim();
                posr = r.IndexOf("FC 13 CE");
            }

            // A macro that held any of these display commands and has nothing else left is marked
            // text-only with macrotype 900; a macro without them keeps its type.
            if (j == "" && r == "")
            {
                if (removeit4)
                {
                    MyMacroTable[sc].macrotype = 900;   // text only
                }
            }

            if (j == "" && r == "")
            {
                if (removeit)
                {
                    MyMacroTable[sc].macrotype = 900;
                }
            }
            if (j == "" && r == "")
            {
                if (removeit2)
                {
                    MyMacroTable[sc].macrotype = 900;
                }
            }
            if (j == "" && r == "")
            {
                if (removeit3)
                {
                    MyMacroTable[sc].macrotype = 900;
                }
            }
            string newmacro = ""; 
            // The header is rebuilt as in RemoveFCMacros. The space before j is only added when j
            // has content, so an empty press part leaves no double space. A result of just "00 00"
            // becomes "".
            if (totalj > (254))
            {
                byte low = (byte)(totalj );
                byte high = (byte)(totalj >> 8);
                if (j != "") { j = " " + j; }
                newmacro = "FF " + BinToHex(high) + " " + BinToHex(low) + " " + BinToHex((byte)totalr) + j + " " + r;
            }
            else
            {
                if (j != "") { j = " " + j; }
                newmacro = BinToHex((byte)totalj) + " " + BinToHex((byte)totalr) + j + " " + r;
            }
            if (newmacro.Trim() == "00 00")
            {
                newmacro = "";
            }
            return newmacro.Trim();
        }

        /// <summary>
        /// Cuts the focus-lock block from the press part and, where present, from the release part,
        /// then lowers the counts. A header-only macro, or one holding only the FB repeat marker,
        /// becomes "". When no block is found the input is returned exactly as given; otherwise the
        /// result is uppercase and trimmed.
        /// </summary>
        private string RemoveA0Macro(string thismacro, int thissc)
        {   // remove focus lock command (FC 04 A0 / FC 06 A0)
            string macr = thismacro.ToUpper().Trim();
            if (macr == "")
            {
                return macr;
            }
            if (macr == "00 00")
            {
                return "";
            }
            if (macr.Trim() == "01 00 FB")
            {
                return "";
            }
            // Anything shorter than two tokens cannot hold a full header and is passed back as it
            // is.
            if (macr.Length < 6)
            {
                return macr;
            }

            string j = "";
            string r = "";

            // One-byte header: press count at token 0, release count at token 1, press bytes from
            // character 6.
            if (macr.Substring(0, 2) != "FF")
            {
                // hex length of each
                int hexjlen = HexToBin(macr.Substring(0, 2));
                int hexrlen = HexToBin(macr.Substring(3, 2));
                // A count larger than the text makes Substring throw. A message is then shown, the
                // key's stored macro is cleared and "" is returned.
                try
                {
                    if (hexrlen != 0)
                    {
                        j = macr.Substring(6, hexjlen * 3);
                        r = macr.Substring(hexjlen * 3 + 6, hexrlen * 3 - 1);
                    }
                    else
                    {
                        j = macr.Substring(6, (hexjlen * 3) - 1);
                    }
                }
                catch
                {
                    MessageBox.Show("Error in macro", title);
                    MyMacroTable[thissc].macroj = "";
                    return "";
                }

                // removal of focus lock condition
                int pos = j.IndexOf("FC 04 A0");
                if (pos == -1)
                {
                    pos = j.IndexOf("FC 06 A0");
                    if (pos == -1)
                    {
                        // nothing left, finish ok
                        return thismacro;
                    }
                }

                // The block spans its length byte plus 2 bytes. It is removed with its trailing
                // space (len*3 characters), which a block ending the press part lacks.
                int len = HexToBin(j.Substring(pos + 3, 2)) + 2;
                j = j.Remove(pos, Math.Min(len * 3, j.Length - pos));
                pos = r.IndexOf("FC 04 A0");
                if (pos == -1)
                {
                    pos = r.IndexOf("FC 06 A0");
                }
                // The release block is removed without its trailing space (lenr*3-1 characters).
                // A release part without a block, or no release part, is kept as it is.
                int lenr = 0;
                if (pos != -1)
                {
                    lenr = HexToBin(r.Substring(pos + 3, 2)) + 2;
                    r = r.Remove(pos, lenr * 3 - 1);
                }
                // Example: "06 00 FC 04 A0 01 02 03" gives j of 17 characters and len 6. Min(18,
                // 17) removes all of j, hexjlen becomes 0 and the rebuilt "00 00" turns into "".
                hexjlen = hexjlen - len;
                hexrlen = hexrlen - lenr;

                macr = BinToHex((byte)hexjlen) + " " + BinToHex((byte)hexrlen) + " " + j.Trim() + " " + r.Trim();

                if (macr.Trim() == "00 00")
                {
                    macr = "";
                }
                if (macr.Trim() == "01 00 FB")
                {
                    macr = "";
                }

                return macr.Trim();
            }

            // FF form: the high and low count bytes are tokens 1 and 2, the release count is token
            // 3 and press bytes start at character 12.
            int hi = HexToBin(macr.Substring(3, 2));
            int lo = HexToBin(macr.Substring(6, 2));
            int totalj = (256 * hi) + lo;

            int totalr = HexToBin(macr.Substring(9, 2));
            try
            {
                if (totalr > 0)
                {
                    j = macr.Substring(12, totalj * 3);
                    r = macr.Substring((totalj * 3) + 12, totalr * 3 - 1);
                }
                else
                {
                    j = macr.Substring(12, (totalj * 3) - 1);
                }
            }
            catch
            {
                // Unlike the one-byte form, a failure here leaves the stored macro as it is.
                MessageBox.Show("Error in macro", title);
                return "";
            }

            // removal of focus lock condition
            int pos2 = j.IndexOf("FC 04 A0");
            if (pos2 == -1)
            {
                pos2 = j.IndexOf("FC 06 A0");
                if (pos2 == -1)
                {
                    return thismacro;
                }
            }
            if (pos2 != 0)
            {   // not the first thing, do not remove
                return thismacro;
            }
            // Only a block that opens the press part is removed; its len2 tokens are cut together
            // with the trailing space.
            int len2 = HexToBin(j.Substring(pos2 + 3, 2)) + 2;
            j = j.Remove(pos2, len2 * 3);
            // The release block is cut at the same offset and length as the press block, and both
            // counts drop by len2. With no release part there is nothing to cut.
            r = totalr > 0 ? r.Remove(pos2, len2 * 3 - 1) : r;
            totalj = totalj - len2;
            totalr = totalr > 0 ? totalr - len2 : 0;

            // Written as FF, high byte, low byte.
            byte low = (byte)(totalj);
            byte high = (byte)(totalj >> 8);
            macr = "FF " + BinToHex(high) + " " + BinToHex(low) + " " + BinToHex((byte)totalr) + " " + j.Trim() + " " + r.Trim();

            if (macr.Trim() == "00 00")
            {
                macr = "";
            }
            if (macr.Trim() == "01 00 FB")
            {
                macr = "";
            }
            return macr.Trim();
        }

        private void ShowImage()
        {   // get pid, check for background.png or background.jpg
            // PID comes from the selected device, or from offlinepid when working offline; with
            // neither, no image is loaded.
            int PID = 0;
            if (selecteddevice != -1)
            {   // real device
                PID = devices[selecteddevice].Pid;
            }
            else if (workingoffline)
            {   // offline device
                PID = offlinepid;
            }
            else
            {
                return;
            }
            string devfolder = GetConfigPathFromDevFolder(PID);
            if (devfolder == "")
            {   // no configuration file found for this device
                return;
            }

            // The Images folder sits beside the matching configuration file, and PNG is tried
            // before JPG.
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(devfolder), "Images", "background.png");
            if (!File.Exists(path))
            {
                path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(devfolder), "Images", "background.jpg");
            }
            if (File.Exists(path))
            {
                // The old image is disposed only after the new one is assigned, so the box is not
                // left pointing at a disposed image.
                Image oldimage = pictureBox1.Image;
                pictureBox1.Image = Image.FromFile(path);
                oldimage?.Dispose();
                // On the first load, the resize handler is called directly with noresize cleared.
                if (firsttime)
                {
                    noresize = false;
                    Form1_Resize(this, null);
                }
            }
            return;
        }

        /// <summary>
        /// Returns the path of the first XML file under the Devices folder beside the executable
        /// whose Modes/Mode list has a PID attribute equal to PID, or "" when none matches. Each
        /// file is added at most once, since the scan of its modes stops at the first match.
        /// </summary>
        private string GetConfigPathFromDevFolder(int PID)
        {   // scan through folders
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), "Devices");
            List<string> configfiles = new List<string>();
            string str = "";


            if (Directory.Exists(path))
            {
                // Every XML file in the tree is loaded, including files in subfolders.
                foreach (string filepath in Directory.GetFiles(path, "*.xml", SearchOption.AllDirectories))
                {
                    IEnumerable<XElement> modes =
                    from c in XElement.Load(filepath).Elements("Modes").Elements("Mode")
                    select c;

                    foreach  (XElement mode in modes)
                    {
                        if (mode.Attribute("PID").Value == PID.ToString())
                        {
                            configfiles.Add(filepath);
                            break;
                        }
                    }
                }
            }
            // With several matches the warning is shown once per run, guarded by singlewarning,
            // and the first file in Directory.GetFiles order is used.
            if (configfiles.Count() > 1)
            {
                if (!singlewarning)
                {
                    MessageBox.Show("Multiple report configuration files found for this device.  Using first one found.", title);
                    singlewarning = true;
                }
                str = configfiles[0];
            }
            else if (configfiles.Count() == 1)
            {
                str = configfiles[0];
            }
            else if (configfiles.Count() == 0)
            {   // this is a device, but it's PID doesn't exist.  we will likely talk to it as HID
                // With no match, a PID below PIDlimit gets an unsupported-device message. A higher
                // PID has its product string looked up among the connected devices for the
                // message, and pressing OK closes the main form while "" is still returned.
                if (PID < PIDlimit)
                {
                    MessageBox.Show("This device, PID: " + PID.ToString() + ", is not supported by X-keys Basic Setup.", title);
                }
                else
                {
                    // this is when the product ID of the device is in the Product Lookup Table, but doesn't have a corresponding xkb file
                    string str2 = "";
                    for (int i = 0; i < devices.Count(); i++)
                    {
                        if (PID == devices[i].Pid)
                        {
                            str2 = devices[i].ProductString;
                            break;
                        }
                    }
                    var result = MessageBox.Show("Missing device folder for Product ID: " + PID.ToString() + " (" + str2 + "). Please contact tech@devicemaker.example."
                    , "Missing Device Folder", MessageBoxButtons.OK);
                    if (result == DialogResult.OK)
                    {
                        // close this program
                        program.form1.Close();
                    }

                }
            }
            return str;
        }

        /// <summary>
        /// Returns true when the current device type has backlighting and at least one backlight
        /// setting is not -1. Mono devices check both bank intensities and every key reached
        /// through bank1 and bank2; RGB devices check bank1rgb and bank2rgb against the keys'
        /// bank1r and bank2r. With devtype -1 the result is false.
        /// </summary>
        private bool CheckforBLInfo()
        {
            bool isbl = false;
            if (this.devtype != -1)
            {
                if ((MyCoordsTable[devtype].blavailable) && (!MyCoordsTable[devtype].blavailablergb))
                {   // check keys and 2 bank selectors for non -1, making sure one is found
                    if (bank1intensity != -1) { isbl = true; }
                    if (bank2intensity != -1) { isbl = true; }
                    for (int i = 1; i < 512; i++)
                    {
                        // Table entries of -1 are skipped, and index 0 of each bank table is not
                        // checked.
                        int key = MyCoordsTable[devtype].bank1[i];
                        if ((key != -1) && (MyMacroTable[key].bank1 != -1))
                        {
                            isbl = true;
                            break;
                        }
                        key = MyCoordsTable[devtype].bank2[i];
                        if ((key != -1) && (MyMacroTable[key].bank2 != -1))
                        {
                            isbl = true;
                            break;
                        }
                    }
                }
                else if (MyCoordsTable[devtype].blavailablergb)
                {   // RGB version
                    for (int i = 1; i < 512; i++)
                    {
                        int key = MyCoordsTable[devtype].bank1rgb[i];
                        if ((key != -1) && (MyMacroTable[key].bank1r != -1))
                        {
                            isbl = true;
                            break;
                        }
                        key = MyCoordsTable[devtype].bank2rgb[i];
                        if ((key != -1) && (MyMacroTable[key].bank2r != -1))
                        {
                            isbl = true;
                            break;
                        }
                    }
                }
            }
            return isbl;
        }

        /// <summary>
        /// An empty macro gives false, a leading 0A token gives false, and any other leading token
        /// gives true.
        /// </summary>
        private bool CheckForRepeatMM(string macroj)
        {
            // check for leading 0A
            bool repeat = false;
            macroj = macroj.ToUpper();
            if (macroj != "")
            {
                if (macroj.Substring(0, 2) == "0A")
                {   // switch to LEDs indicate press
                    repeat = false;
                }
                else
                {   // switch to LEDs indicate active
                    repeat = true;
                }
            }
            return repeat;
        }

        /// <summary>
        /// Ticks a game-command box for each E8 step, using the byte after E8 as the box index;
        /// only values below 128 are used. The string is cut just past that byte on each pass, so
        /// "E8 03 E8 10" ticks boxes 3 and 16.
        /// </summary>
        private void ParseOutGameButtons(string macroj)
        {
            macroj = macroj.ToUpper();
            while(macroj.Length > 0)
            {
                int pos = macroj.IndexOf("E8");
                if (pos == -1)
                {   // done
                    macroj = "";
                }
                else
                {
                    int bank = HexToBin(macroj.Substring(pos + 3, 2));
                    if (bank < 128)
                    {
                        changeitchk = false;
                        gamecommands[bank].Checked = true;
                        changeitchk = true;
                    }
                    macroj = macroj.Remove(0, pos+5);
                    macroj = macroj.Trim();
                }
            }
        }

        /// <summary>
        /// Shows the selected key's description in richTextBox2, or clears it when no key is
        /// selected (currentsc -1).
        /// </summary>
        private void FillRichtext2()
        {
            if (currentsc != -1)
            {
                if (MyMacroTable[currentsc].description != "")
                {
                    richTextBox2.Text = MyMacroTable[currentsc].description;
                }
                else
                {
                    richTextBox2.Text = "";
                }
            }
            else
            {
                richTextBox2.Text = "";
            }
        }

        /// <summary>
        /// Shows the description in richTextBox1 with changeit false during the assignment;
        /// currentsc must be a valid index here, as it is not checked for -1. The empty case clears
        /// the box with changeit already true.
        /// </summary>
        private void FillRichtext()
        {
            if (MyMacroTable[currentsc].description != "")
            {
                changeit = false;
                richTextBox1.Text = MyMacroTable[currentsc].description;
                changeit = true;
            }
            else
            {
                changeit = true;
                richTextBox1.Text = "";
            }
        }

    }
}
