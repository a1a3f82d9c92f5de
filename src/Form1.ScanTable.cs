/*
 * Sorts each scan code's macro, a string of space-separated two-digit hex bytes, into a numeric
 * macrotype, then works out which device endpoints and editor tabs those types allow.
 * ClassifyMacros passes each macro through RemoveAAMacro and RemoveLCDMacros and skips the header,
 * which is two bytes, or four when it starts with FF. It then reads the first step byte and either
 * dispatches on it or, for plain key bytes, tries ReadModifierMouseMacro, ReadAltMacro and
 * LoadDescription in turn. Every scan code also goes to SetLargeKeyCorners, which reads the block
 * found by GetA0Block into MyCoordsTable. CheckCurrentMacros folds the stored macrotype values
 * into a five-bit mask, picks an endpoint whose epbyte covers it and passes the allowed bits to
 * EnableTabsPerEndpoints, so the type numbers set here and the ranges tested there must agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PIEHid32Net;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Walks scan codes 0 to MAX_SC - 1, rewriting macroj and setting macrotype. A macro that
        /// is empty or whose header is 00 00 keeps its previous macrotype and only reaches
        /// SetLargeKeyCorners. After the key loop, each non-empty MIDI entry is matched against
        /// MIDIInboundResponseMacro.
        /// </summary>
        private void ClassifyMacros()
        {
            for (int i = 0; i < MAX_SC; i++)
            {
                // The untouched text is kept in macrojraw before RemoveAAMacro and RemoveLCDMacros
                // rewrite macroj, because the later steps change the header and remove blocks.
                MyMacroTable[i].macrojraw = MyMacroTable[i].macroj;
                // RemoveAAMacro drops an FC 04 AA or FC 06 AA block and lowers the header's byte
                // count to match, so every offset used below is measured on the shortened string.
                MyMacroTable[i].macroj = RemoveAAMacro(MyMacroTable[i].macroj);
                MyMacroTable[i].macroj = RemoveLCDMacros(MyMacroTable[i].macroj, i);

                // The A0 block is removed only for sorting. macroj keeps it so that SetLargeKeyCorners at
                // the end of the loop can still find it.
                string notmacro = RemoveA0Macro(MyMacroTable[i].macroj, i);
                // Five characters are the first two bytes with their separator, so startstep holds
                // a two-byte header, or FF and the high count byte of a long one; 00 00 is left
                // unclassified by this method.
                string startstep = "00 00";
                // A string of four characters or fewer cannot hold two bytes, so it keeps the 00
                // 00 default and is skipped.
                if (notmacro.Length > 4)
                {
                    startstep = notmacro.Substring(0, 5);     // jump macros
                }
                if (notmacro != "" && startstep != "00 00")
                {
                    // strip A0 macro
                    // we don't know what this is yet, we're first gonna check for all the macros
                    string holder = notmacro.ToUpper();
                    // A header starting with FF is four bytes (FF, a big-endian count, then one
                    // more byte), 12 characters; any other header is two bytes, 6 characters.
                    // After this, holder starts at the first step.
                    if (holder.Substring(0, 2).ToUpper() == "FF")
                    {   // if long cut out extra
                        holder = holder.Substring(12, holder.Length - 12);
                    }
                    else
                    {
                        holder = holder.Substring(6, holder.Length - 6);
                    }
                    // code is the first step byte as two hex characters; its value picks the
                    // branch below, and any value under 232 (E8) goes to the text checks.
                    string code = holder.Substring(0, 2);

                    // An FB step is passed over: three characters drop FB and its separator, and
                    // code becomes the byte after it. Example: "FB 04 05" gives code "04". The
                    // length check makes sure a byte follows FB.
                    if (code == "FB" && holder.Length > 4)
                    {
                        holder = holder.Substring(3, holder.Length - 3);
                        code = holder.Substring(0, 2);
                    }
                    // Every type this branch can give is 0, 409, a mouse type 100 to 105 from
                    // ReadModifierMouseMacro, or 500 plus an alt-code index from ReadAltMacro.
                    if (HexToBin(code) < 232)
                    {
                        // unpack the 110 byte string into macros
                        MyMacroTable[i].macrotype = 0;

                        // first check if its a modifier + mouse macros
                        string test = RemoveA0Macro(MyMacroTable[i].macroj, i);
                        if (MyMacroTable[i].macrotype == 0)
                        {
                            // A macro that presses a modifier (E0 to E3), does one F0 mouse step
                            // and ends with FE and the same modifier is typed as that mouse
                            // action.
                            MyMacroTable[i].macrotype = ReadModifierMouseMacro(test);
                            if (MyMacroTable[i].macrotype == 0)
                            {
                                // An exact match with one of the stored alt-code strings gives 501
                                // to 628; no match leaves 0 and the byte scan below runs.
                                MyMacroTable[i].macrotype = ReadAltMacro(test);
                            }
                            if (MyMacroTable[i].macrotype == 0)
                            {
                                // check for normal macro with no modifier
                                while (holder.Length > 0)
                                {
                                    if (holder.Length > 2)
                                    {
                                        int temp = HexToBin(holder.Substring(0, 2));
                                        // Any byte from 232 up marks a special step, except 254
                                        // and 253, which are allowed inside text; the delay value
                                        // after 253 is skipped with it. Finding one means keys
                                        // with special steps and no modifier (409). The macro then
                                        // gets no description.
                                        if (temp > 231 && temp != 254 && temp != 253)
                                        {
                                            MyMacroTable[i].macrotype = 409;    // no modifier
                                            break;
                                        }
                                        else
                                        {
                                            // Example: "FD 10 04" drops "FD 10" in one step and
                                            // Trim removes the separator, so the delay value 10 is
                                            // never tested as a key.
                                            int skip = (temp == 253 && holder.Length > 4) ? 5 : 2;
                                            holder = holder.Substring(skip, holder.Length - skip).Trim();
                                        }
                                    }
                                    else
                                    {
                                        holder = "";
                                        break;
                                    }
                                }
                            }
                        }
                        // Still 0 means every byte the scan tested was a key usage, 253 or 254, so
                        // the macro is treated as text and gets a description.
                        if (MyMacroTable[i].macrotype == 0)
                        { // loaddescription for all text type macros
                            LoadDescription(i);
                        }
                    }
                    else if (HexToBin(code) == 240)
                    {    // mouse
                        // kind is the byte after F0. Kind 0 becomes 105 instead of 100 when the
                        // sequence F0 00 FE F0 00 F0 00 appears anywhere in the steps; kinds other
                        // than 0 to 5 leave macrotype as it was.
                        int kind = HexToBin(holder.Substring(3, 2));
                        if (kind == 0)  // left right
                        {
                            MyMacroTable[i].macrotype = 100;
                            if (holder.IndexOf("F0 00 FE F0 00 F0 00") != -1)
                            {
                                MyMacroTable[i].macrotype = 105;
                            }
                        }
                        else if (kind == 2)
                        {
                            MyMacroTable[i].macrotype = 101; // scroll wheel
                        }
                        else if (kind == 1)
                        {
                            MyMacroTable[i].macrotype = 102; // up down
                        }
                        else if (kind == 3)
                        {
                            MyMacroTable[i].macrotype = 103; // click 1
                        }
                        else if (kind == 4)
                        {
                            MyMacroTable[i].macrotype = 104; // click 2
                        }
                        else if (kind == 5)
                        {
                            MyMacroTable[i].macrotype = 117; // click 3
                        }
                    }
                    else if (HexToBin(code) == 244)
                    {   // joystick type distinctions
                        MyMacroTable[i].macrotype = 107;
                        // Mouse X motion: right (107). An F5 step makes it a diagonal: right and
                        // down (116), or right and up (115) when the value after F5 is above 128.
                        if (holder.IndexOf("F5") != -1)
                        {
                            int found = holder.IndexOf("F5");
                            // found + 3 is the first character of the byte after F5, and IndexOf
                            // finds only the first F5 in the steps, so only that one is read.
                            byte joybtn = HexToBin(holder.Substring(found + 3, 2));
                            MyMacroTable[i].macrotype = 116;  // button
                            if (joybtn > 128)
                            {
                                MyMacroTable[i].macrotype = 115;    // axis
                            }
                        }
                        // A first value above 128 means left (106); with F5, left and down (114)
                        // or left and up (113), as SetMouseMacro numbers them.
                        if (HexToBin(holder.Substring(3, 2)) > 128)
                        {   // hat switch
                            MyMacroTable[i].macrotype = 106;

                            if (holder.IndexOf("F5") != -1)
                            {
                                int found = holder.IndexOf("F5");
                                byte joybtn = HexToBin(holder.Substring(found + 3, 2));
                                MyMacroTable[i].macrotype = 114;  // button
                                if (joybtn > 128)
                                {
                                    MyMacroTable[i].macrotype = 113;    // axis
                                }
                            }
                        }
                    }
                    else if (HexToBin(code) == 245)
                    {   // media control
                        // The byte after F5 decides: above 128 gives 108, otherwise 109. Example:
                        // F5 81 is 129 and gives 108, F5 01 gives 109.
                        MyMacroTable[i].macrotype = 109;
                        if (HexToBin(holder.Substring(3, 2)) > 128)
                        {
                            MyMacroTable[i].macrotype = 108;
                        }
                    }
                    else if (HexToBin(code) == 247)
                    { // type of media control macro
                        // Same rule on the byte after F7: above 128 gives 111, otherwise 110.
                        MyMacroTable[i].macrotype = 110;
                        if (HexToBin(holder.Substring(3, 2)) > 128)
                        {
                            MyMacroTable[i].macrotype = 111;
                        }
                    }
                    else if (HexToBin(code) == 243)
                    {   // pause
                        // Absolute mouse position.
                        MyMacroTable[i].macrotype = 112;
                    }
                    else if (HexToBin(code) == 232)
                    {   // key down
                        MyMacroTable[i].macrotype = 200;
                    }
                    else if (HexToBin(code) == 235)
                    {   // alt key macro
                        // variant is the byte after EB; values 0 to 8 map to 232 plus the value,
                        // so 232 to 240, and any other value leaves macrotype unchanged.
                        int variant = HexToBin(holder.Substring(3, 2));
                        switch (variant)
                        {
                            case 0:
                                MyMacroTable[i].macrotype = 232; break;
                            case 1:
                                MyMacroTable[i].macrotype = 233; break;
                            case 2:
                                MyMacroTable[i].macrotype = 234; break;
                            case 3:
                                MyMacroTable[i].macrotype = 235; break;
                            case 4:
                                MyMacroTable[i].macrotype = 236; break;
                            case 5:
                                MyMacroTable[i].macrotype = 237; break;
                            case 6:
                                MyMacroTable[i].macrotype = 238; break;
                            case 7:
                                MyMacroTable[i].macrotype = 239; break;
                            case 8:
                                MyMacroTable[i].macrotype = 240; break;
                            default: break;
                        }
                    }
                    else if (HexToBin(code) == 236)
                    {   // unicode hi ascii
                        // Codes 236, 237, 233, 234, 238 and 239 each map to one fixed type from
                        // 241 to 246 without reading any further byte.
                        MyMacroTable[i].macrotype = 241;
                    }
                    else if (HexToBin(code) == 237)
                    {   // greek
                        MyMacroTable[i].macrotype = 242;
                    }
                    else if (HexToBin(code) == 233)
                    {   // fancy font
                        MyMacroTable[i].macrotype = 243;
                    }
                    else if (HexToBin(code) == 234)
                    {   // symbol
                        MyMacroTable[i].macrotype = 244;
                    }
                    else if (HexToBin(code) == 238)
                    {   // control font
                        MyMacroTable[i].macrotype = 245;
                    }
                    else if (HexToBin(code) == 239)
                    {   // wingding
                        MyMacroTable[i].macrotype = 246;
                    }
                    else if (HexToBin(code) == 252)    // commands
                    {
                        // An FC step is FC, a length byte, then a command byte, so which is the
                        // third byte of holder. Example: "FC 02 D5" gives 213. Command values not
                        // listed leave macrotype unchanged.
                        int which = HexToBin(holder.Substring(6, 2));
                        switch (which)
                        {
                            case 161:
                                // Types 1100 and 1101 are the ones CheckCurrentMacros counts under
                                // the MIDI bit rather than the keyboard bit.
                                MyMacroTable[i].macrotype = 1100;
                                break;          // jump
                            case 162:
                                MyMacroTable[i].macrotype = 1101;
                                break;          // call subroutine
                            case 225:           // consumer command
                                // one and two are the fourth and fifth bytes, and two + one puts
                                // the high byte first so the string reads as a 16-bit usage.
                                // Example: "FC 03 E1 CD 00" gives "00CD" and type 300. A usage not
                                // listed leaves macrotype unchanged.
                                string one = holder.Substring(9, 2);
                                string two = holder.Substring(12, 2);
                                if (two + one == "00CD")
                                {
                                    MyMacroTable[i].macrotype = 300;    // play pause
                                }
                                else if (two + one == "00E9")
                                {
                                    MyMacroTable[i].macrotype = 301;    // vol increment
                                }
                                else if (two + one == "00EA")
                                {
                                    MyMacroTable[i].macrotype = 302;    // vol decrement
                                }
                                else if (two + one == "00E2")
                                {
                                    MyMacroTable[i].macrotype = 303;    // mute
                                }
                                else if (two + one == "00B7")
                                {
                                    MyMacroTable[i].macrotype = 304;    // stop
                                }
                                else if (two + one == "00B5")
                                {
                                    MyMacroTable[i].macrotype = 305;    // next track
                                }
                                else if (two + one == "00B6")
                                {
                                    MyMacroTable[i].macrotype = 306;    // prev track
                                }
                                else if (two + one == "00B8")
                                {
                                    MyMacroTable[i].macrotype = 307;    // eject
                                }
                                else if (two + one == "0223")
                                {
                                    MyMacroTable[i].macrotype = 308;    // launch browser
                                }
                                else if (two + one == "0224")
                                {
                                    MyMacroTable[i].macrotype = 309;    // browser back
                                }
                                else if (two + one == "0040")
                                {
                                    MyMacroTable[i].macrotype = 310;    // vol reset
                                }
                                else if (two + one == "0221")
                                {
                                    MyMacroTable[i].macrotype = 311;    // media center
                                }
                                else if (two + one == "0183")
                                {
                                    MyMacroTable[i].macrotype = 312;    // mediacenter start
                                }
                                else if (two + one == "018A")
                                {
                                    MyMacroTable[i].macrotype = 313;    // mediacenter email
                                }
                                else if (two + one == "018D")
                                {
                                    MyMacroTable[i].macrotype = 314;    // mediacenter online
                                }
                                else if (two + one == "018E")
                                {
                                    MyMacroTable[i].macrotype = 315;    // mediacenter chat
                                }
                                else if (two + one == "0042")
                                {
                                    MyMacroTable[i].macrotype = 316;    // twitter
                                }
                                else if (two + one == "0043")
                                {
                                    MyMacroTable[i].macrotype = 317;    // kindle
                                }
                                else if (two + one == "0044")
                                {
                                    MyMacroTable[i].macrotype = 318;    // fourth party
                                }
                                else if (two + one == "0045")
                                {
                                    MyMacroTable[i].macrotype = 319;    // fifth party
                                }
                                else if (two + one == "0046")
                                {
                                    MyMacroTable[i].macrotype = 320;    // voice assist
                                }
                                else if (two + one == "0192")
                                {
                                    MyMacroTable[i].macrotype = 324;    // keyboard
                                }
                                break;
                            case 226:           // system command
                                // Only the fourth byte is read: 02 gives 321, 04 gives 322, and
                                // any other value leaves macrotype as it was.
                                string one2 = holder.Substring(9, 2);
                                if (one2 == "02")
                                {                    // lock screen
                                    MyMacroTable[i].macrotype = 321;
                                }
                                else if (one2 == "04")
                                {
                                    MyMacroTable[i].macrotype = 322;  // power
                                }
                                break;
                            case 213:
                                // These cases compare the whole macroj, header included and in
                                // upper case, with fixed strings, so a different header or any
                                // extra byte leaves macrotype unchanged. Each type accepts two
                                // strings, which differ in the values and order of their D5, BA,
                                // B3 or B6 steps.
                                if (MyMacroTable[i].macroj.ToUpper() == "08 00 FC 02 D5 01 FC 02 BA 80" ||
                                    MyMacroTable[i].macroj.ToUpper() == "08 00 FC 02 D5 00 FC 02 BA 40")
                                {
                                    MyMacroTable[i].macrotype = 400;    // zoom gallery
                                }
                                else if (MyMacroTable[i].macroj.ToUpper() == "0E 00 FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00" ||
                                        MyMacroTable[i].macroj.ToUpper() == "0E 00 FC 02 D5 00 FC 03 B3 06 01 FC 03 B3 07 00")
                                {
                                    MyMacroTable[i].macrotype = 400;    // zoom gallery
                                }
                                else if (MyMacroTable[i].macroj.ToUpper() == "08 08 FC 02 D5 01 FC 02 BA 80 FC 02 D5 01 FC 02 BA 80" ||
                                    MyMacroTable[i].macroj.ToUpper() == "08 08 FC 02 D5 00 FC 02 BA 40 FC 02 D5 00 FC 02 BA 40")
                                {
                                    MyMacroTable[i].macrotype = 401;    // unzoom gallery
                                }
                                else if (MyMacroTable[i].macroj.ToUpper() == "0E 0E FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00 FC 02 D5 01 FC 03 B3 07 01 FC 03 B3 06 00" ||
                                        MyMacroTable[i].macroj.ToUpper() == "0E 0E FC 02 D5 00 FC 03 B3 06 01 FC 03 B3 07 00 FC 02 D5 00 FC 03 B3 06 01 FC 03 B3 07 00")
                                {
                                    MyMacroTable[i].macrotype = 401;    // unzoom gallery
                                }
                                else if (MyMacroTable[i].macroj.ToUpper() == "0E 00 FC 02 D5 01 FC 03 B6 01 FF FC 03 B6 00 00" ||
                                        MyMacroTable[i].macroj.ToUpper() == "0E 00 FC 02 D5 00 FC 03 B6 00 FF FC 03 B6 01 00")
                                {
                                    MyMacroTable[i].macrotype = 411;    // VLC zoom
                                }
                                else if (MyMacroTable[i].macroj.ToUpper() == "0E 0E FC 02 D5 01 FC 03 B6 01 FF FC 03 B6 00 00 FC 02 D5 01 FC 03 B6 01 FF FC 03 B6 00 00" ||
                                        MyMacroTable[i].macroj.ToUpper() == "0E 0E FC 02 D5 00 FC 03 B6 00 FF FC 03 B6 01 00 FC 02 D5 00 FC 03 B6 00 FF FC 03 B6 01 00")
                                {
                                    MyMacroTable[i].macrotype = 412;    // unzoom gallery
                                }
                                break;
                            case 184:
                                // Codes B8, AA and D8 each set one type from the command byte
                                // alone, without reading further bytes.
                                MyMacroTable[i].macrotype = 402;  // press and hold zoom
                                break;
                            case 170:
                                MyMacroTable[i].macrotype = 410;  // show desktop
                                break;
                            case 209:
                                // Type 800 is given only while a device is selected and the form
                                // has a tab keyed tabRS232; otherwise macrotype is left as it was.
                                if (selecteddevice != -1)
                                {
                                    if (tabControl1.TabPages.ContainsKey("tabRS232"))
                                    {
                                        MyMacroTable[i].macrotype = 800;  // serial port
                                    }
                                }
                                break;
                            case 179:
                                // The type is set only when gpiomacros[0] contains B3 and holder
                                // has more than 11 characters. letter is the fourth byte's two
                                // characters parsed by Convert.ToInt16 as a decimal number, so "FC
                                // 03 B3 07 01" gives 1007.
                                if (gpiomacros[0].ToUpper().Contains("B3"))
                                {
                                    if (holder.Length > 11)
                                    {
                                        int letter = Convert.ToInt16(holder.Substring(9, 2));
                                        MyMacroTable[i].macrotype = 1000 + letter;  // set GPIO
                                    }
                                }
                                break;
                            case 181:
                                // Backlighting macros are typed only for these product ids. The
                                // sixth byte of the full macro, at character 15, is added to 1000.
                                // With no device selected, the pid of the definition worked on
                                // offline is used, as ShowImage does.
                                int pid = selecteddevice != -1 ? devices[selecteddevice].Pid : offlinepid;
                                if (pid == 1351 || pid == 1352 || pid == 1353 || pid == 1354 || pid == 1456)
                                {
                                    if (MyMacroTable[i].macroj.Length > 19)
                                    {
                                        // A length above 19 makes sure characters 15 and 16 exist.
                                        // Example: "06 00 FC 03 B5 0A 01" reads 0A, which is 10,
                                        // and gives type 1010.
                                        short number = HexToBin(MyMacroTable[i].macroj.Substring(15, 2));
                                        MyMacroTable[i].macrotype = 1000 + number;    // onboard backlighting
                                    }
                                }
                                break;
                            case 182:       // report mode command
                                // mode and report are the fourth and fifth bytes; only the four
                                // pairs below are typed, and any other pair leaves macrotype as it
                                // was.
                                string mode = holder.Substring(9, 2);
                                string report = holder.Substring(12, 2);
                                if (mode == "00" && report == "FF")
                                {
                                    MyMacroTable[i].macrotype = 403;  // composite
                                }
                                else if (mode == "00" && report == "00")
                                {
                                    MyMacroTable[i].macrotype = 404;  // cross platforn
                                }
                                else if (mode == "01" && report == "FF")
                                {
                                    MyMacroTable[i].macrotype = 405;  // win8
                                }
                                else if (mode == "01" && report == "00")
                                {
                                    MyMacroTable[i].macrotype = 406;  // v2
                                }
                                break;
                            case 173:       // reconnect device
                                // Reconnect type 00 gives 407 and 01 gives 408; any other value
                                // leaves macrotype unchanged.
                                string reconnecttype = holder.Substring(9, 2);
                                if (reconnecttype == "00")
                                {
                                    MyMacroTable[i].macrotype = 407;
                                }
                                else if (reconnecttype == "01")
                                {
                                    MyMacroTable[i].macrotype = 408;
                                }
                                break;
                            case 216:       // reload macros
                                MyMacroTable[i].macrotype = 1200;
                                break;
                            default: break;
                        }
                    }
                    // An unrecognized first step leaves macrotype at whatever it held before; if
                    // that is -1, it becomes 409 here.
                    if (MyMacroTable[i].macrotype == -1)
                    {
                        MyMacroTable[i].macrotype = 409;
                    }
                }
                // Called for every scan code, empty ones included, on the rewritten macroj, which
                // still holds its A0 block.
                SetLargeKeyCorners(i);
            }

            // MIDI

            if (MyMacroTableMIDI != null)
            {
                // MIDI entries are indexed 0 to 127. The inner loop does not stop at a match, so
                // the last equal string in MIDIInboundResponseMacro wins, and an entry with no
                // match keeps its old macroindex.
                for (int i = 0; i < 128; i++)
                {
                    if (MyMacroTableMIDI[i].macroj != "")
                    {
                        for (int j = 0; j < MIDIInboundResponseMacro.Length; j++)
                        {
                            if (MyMacroTableMIDI[i].macroj == MIDIInboundResponseMacro[j])
                            {
                                MyMacroTableMIDI[i].macroindex = j;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// With a device selected, clears the output buffer and sends command 182 twice, first with
        /// 0 and then with 1 in the third byte. Afterwards, each bank1 or bank2 of -1 on a mapped
        /// scan code is set to 0.
        /// </summary>
        private void AllOff()
        {
            if (selecteddevice != -1)
            {
                // All WriteLength bytes are zeroed so no byte left from an earlier write goes out
                // with this command.
                for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                {
                    wData[j] = 0;
                }
                wData[0] = 0;
                wData[1] = 182;
                wData[2] = 0;
                wData[3] = 0;
                int result = 404;
                // The loop has no limit: it ends only when WriteData returns something other than
                // 404.
                while (result == 404)
                {
                    result = devices[selecteddevice].WriteData(wData);
                }
                wData[0] = 0;
                wData[1] = 182;
                wData[2] = 1;
                wData[3] = 0;
                result = 404;
                while (result == 404)
                {
                    result = devices[selecteddevice].WriteData(wData);
                }
            }

            // Coordinate id 0 is not visited, since the loop starts at 1.
            for (int i = 1; i < MAX_CID; i++)
            {
                // sc maps a coordinate id of this device type to its scan code, with -1 meaning no
                // key, which is skipped.
                int sc = MyCoordsTable[devtype].sc[i];
                if (sc != -1)
                {
                    if (MyMacroTable[sc].bank1 == -1)
                    {
                        MyMacroTable[sc].bank1 = 0;
                    }
                    if (MyMacroTable[sc].bank2 == -1)
                    {
                        MyMacroTable[sc].bank2 = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Reads a scan code's A0 block and gives the first scan code listed there the largest x2
        /// and y2 of all listed keys, stored as x2p and y2p; every other listed key gets -1.
        /// Example: "FC 04 A0 02 10 11" lists 16 and 17, so key 16 gets the larger corner of the
        /// two and key 17 gets -1. An empty block changes nothing.
        /// </summary>
        private void SetLargeKeyCorners(int sc)
        {
            string holder = GetA0Block(MyMacroTable[sc].macroj);
            int pos = holder.IndexOf("A0");
            if (pos != -1)
            {
                // holder starts with FC, so pos is 6. The byte after A0 is the count, and the scan
                // codes start three characters after that.
                int numberofscans = HexToBin(holder.Substring(pos + 3, 2));
                int maxx = -1;
                int maxy = -1;
                // lastsc reads the same byte that the loop's first pass, j = 0, reads.
                int lastsc = HexToBin(holder.Substring(pos + 6, 2));
                for (int j = 0; j < numberofscans; j++)
                {
                    // Example: with pos 6, j = 1 reads characters 15 and 16, the second listed
                    // scan code.
                    int thissc = HexToBin(holder.Substring(pos + j * 3 + 6, 2));
                    // Each scan code becomes a coordinate id through sctocid, and corners are
                    // compared and written per id.
                    int id = MyCoordsTable[devtype].sctocid[thissc];
                    if (MyCoordsTable[devtype].x2[id] > maxx)
                    {
                        maxx = MyCoordsTable[devtype].x2[id];
                    }
                    if (MyCoordsTable[devtype].y2[id] > maxy)
                    {
                        maxy = MyCoordsTable[devtype].y2[id];
                    }
                    if (thissc != lastsc)
                    {    // in case of mid A0 macro
                        MyCoordsTable[devtype].x2p[id] = -1;
                        MyCoordsTable[devtype].y2p[id] = -1;
                    }
                }
                int id2 = MyCoordsTable[devtype].sctocid[lastsc];
                MyCoordsTable[devtype].x2p[id2] = maxx;
                MyCoordsTable[devtype].y2p[id2] = maxy;
            }
        }

        /// <summary>
        /// Returns a macro's A0 block upper-cased with a trailing space, or "" when there is none.
        /// Only the first FC 04 A0 is considered, and FC 06 A0 is searched only when no FC 04 A0
        /// appears. A block counts only if it starts right after the header (6, or 12 for an FF
        /// header) or one byte later (9 or 15).
        /// </summary>
        private string GetA0Block(string thismacro)
        {
            string holder = thismacro.ToUpper();
            bool found = false;
            int pos = holder.IndexOf("FC 04 A0");
            if (pos != -1)
            {
                if (holder.Substring(0, 2) != "FF")
                {
                    if (pos == 6)
                    {
                        found = true;
                    }
                    else if (pos == 9)
                    {
                        found = true;
                    }
                }
                else
                {
                    if (pos == 12)
                    {
                        found = true;
                    }
                    else if (pos == 15)
                    {
                        found = true;
                    }
                }
            }
            else
            {
                pos = holder.IndexOf("FC 06 A0");
                if (pos != -1)
                {
                    if (holder.Substring(0, 2) != "FF")
                    {
                        if (pos == 6)
                        {
                            found = true;
                        }
                        else if (pos == 9)
                        {
                            found = true;
                        }
                    }
                    else
                    {
                        if (pos == 12)
                        {
                            found = true;
                        }
                        else if (pos == 15)
                        {
                            found = true;
                        }
                    }
                }
            }

            if (found)
            {
                // The length byte counts the bytes after itself, so two is added for FC and the
                // length byte. Each byte is three characters: FC 04 gives 6 bytes, which is 18
                // characters, the last being the space that a block ending the macro lacks.
                int length = HexToBin(holder.Substring(pos + 3, 2)) + 2; // plus two controlbyte and length byte
                // Example: "04 00 FC 04 A0 02 10 11" gives pos 6 and length 4 + 2 = 6, so 18
                // characters are taken: "FC 04 A0 02 10 11 ".
                holder = (holder + " ").Substring(pos, length * 3);
            }
            else
            {
                holder = "";
            }
            return holder;
        }

        /// <summary>
        /// Removes the first FC 04 AA block (six bytes) or, when there is none, the first FC 06 AA
        /// block (eight bytes), and lowers the header's count by that many bytes. A macro with
        /// neither comes back unchanged.
        /// </summary>
        private string RemoveAAMacro(string macro)
        {
            string holder = macro;
            int macrolen = 0;
            if (holder.Contains("FC 04 AA"))
            {
                int pos = holder.IndexOf("FC 04 AA");
                // pos - 1 is the separator before FC, and 18 characters are that space plus the 17
                // of six bytes. This relies on pos being at least 1, which holds when a header
                // comes before the block.
                holder = holder.Remove(pos - 1, 18);
                holder = holder.Trim();
                macrolen = 6;
            }
            else if (holder.Contains("FC 06 AA"))
            {
                int pos = holder.IndexOf("FC 06 AA");
                // Eight bytes are 23 characters; the leading space makes 24.
                holder = holder.Remove(pos - 1, 24);
                holder = holder.Trim();
                macrolen = 8;
            }
            else
            {
                return holder;
            }

            int jumpamount = -1;
            int binnum = 0;
            string returnmacro = "";

            if (holder.Substring(0, 2) == "FF")
            {
                // A long header holds the count as a big-endian 16-bit value in its second and
                // third bytes. Example: "FF 01 02 05 ..." is 258; minus 6 is 252, which is not
                // above 254, so the header shrinks to the two bytes 252 and 5, followed by the
                // steps.
                jumpamount = (HexToBin(holder.Substring(3, 2))) * 256 + HexToBin(holder.Substring(6, 2));
                jumpamount = jumpamount - macrolen;
                binnum = HexToBin(holder.Substring(9, 2));
                if (jumpamount > 254)
                {
                    // While the new count stays above 254, it is split back into high and low
                    // bytes after FF.
                    byte low = (byte)(jumpamount);
                    byte high = (byte)(jumpamount >> 8);
                    returnmacro = "FF " + BinToHex(high) + " " + BinToHex(low) + " " + BinToHex((byte)binnum) + " " + holder.Substring(12, holder.Length - 12);
                }
                else
                {
                    returnmacro = BinToHex((byte)jumpamount) + " " + BinToHex((byte)binnum) + " " + holder.Substring(12, holder.Length - 12);
                }
            }
            else
            {
                // A short header is the count byte, then the second byte; the count drops by the
                // block size and the steps after the header are kept as they are.
                jumpamount = HexToBin(holder.Substring(0, 2));
                jumpamount = jumpamount - macrolen;
                binnum = HexToBin(holder.Substring(3, 2));
                returnmacro = BinToHex((byte)jumpamount) + " " + BinToHex((byte)binnum) + " " + holder.Substring(6, holder.Length - 6);
            }
            return returnmacro;
        }

        private void CheckCurrentMacros()
        {
            // Bits: 1 keyboard, 2 mouse, 4 game controller, 8 multimedia, 16 MIDI, the same bits
            // EnableTabsPerEndpoints tests. Example: a text key (0) and a scroll-wheel key (101)
            // give 1 | 2 = 3.
            byte macrocombo = 0;

            // Types -1 and 400 to 499 match no branch and add no bit, while types 232 to 246
            // divide to 2 and set the game controller bit.
            for (int i = 0; i < MAX_SC; i++)
            {
                // Text (0) and every type above 499 but MIDI (1100, 1101) count as keyboard. The
                // checks are tried in this order: 100s are mouse, 200s game controller, 300s
                // multimedia.
                if (MyMacroTable[i].macrotype == 0 || (MyMacroTable[i].macrotype > 499 && MyMacroTable[i].macrotype != 1100 && MyMacroTable[i].macrotype != 1101))
                {
                    macrocombo |= 1;
                }
                else if (MyMacroTable[i].macrotype / 100 == 1)
                {
                    macrocombo |= 2;
                }
                else if (MyMacroTable[i].macrotype / 100 == 2)
                {
                    macrocombo |= 4;
                }
                else if (MyMacroTable[i].macrotype / 100 == 3)
                {
                    macrocombo |= 8;
                }
                else if (MyMacroTable[i].macrotype == 1100 || MyMacroTable[i].macrotype == 1101)
                {
                    macrocombo |= 16;
                }
            }


            // When no macro needs any endpoint, none is chosen, and the tabs follow every bit that
            // any endpoint of this device type offers.
            if (macrocombo == 0)
            {
                endpointfrommacro = -1;     // none
                byte endpoints = 0;
                for (int i = 0; i < MyCoordsTable[devtype].endpoints.Count(); i++)
                {
                    if ((MyCoordsTable[devtype].endpoints[i].epbyte & 1) != 0)
                    {
                        endpoints |= 1;
                    }
                    if ((MyCoordsTable[devtype].endpoints[i].epbyte & 2) != 0)
                    {
                        endpoints |= 2;
                    }
                    if ((MyCoordsTable[devtype].endpoints[i].epbyte & 4) != 0)
                    {
                        endpoints |= 4;
                    }
                    if ((MyCoordsTable[devtype].endpoints[i].epbyte & 8) != 0)
                    {
                        endpoints |= 8;
                    }
                    if ((MyCoordsTable[devtype].endpoints[i].epbyte & 16) != 0)
                    {
                        endpoints |= 16;
                    }
                }
                EnableTabsPerEndpoints(endpoints);
                return;
            }

            int consumerep = -1;
            List<int> consendpoints = new List<int>();
            List<int> supportedendpoints = new List<int>();

            thiscombo = 0;
            // An endpoint qualifies when its epbyte has every bit of macrocombo. Example:
            // macrocombo 3 qualifies an endpoint with epbyte 7 but not one with epbyte 1.
            // endpointfrommacro ends on the last qualifying index, and thiscombo collects the bits
            // of all qualifying endpoints.
            for (int i = 0; i < MAX_EP; i++)
            {
                if ((macrocombo & MyCoordsTable[devtype].endpoints[i].epbyte) == macrocombo)
                {   // supported endpoint
                    thiscombo |= MyCoordsTable[devtype].endpoints[i].epbyte;
                    endpointfrommacro = i;
                    supportedendpoints.Add(i);
                    if (MyCoordsTable[devtype].endpoints[i].consumer)
                    {
                        consumerep = i;
                        consendpoints.Add(i);
                    }
                }
            }

            // If no endpoint carries every needed bit, the tabs fall back to the union of all
            // endpoints' bits, and endpointfrommacro keeps the value it had before this call.
            if (thiscombo == 0)
            {
                for (int i = 0; i < MAX_EP; i++)
                {
                    thiscombo |= MyCoordsTable[devtype].endpoints[i].epbyte;
                }
            }

            EnableTabsPerEndpoints(thiscombo);

            // check which combo is default

            int defaultep = GetEndpoint();
            // The endpoint from GetEndpoint wins if it qualifies. Otherwise the first qualifying
            // consumer endpoint is used, and failing both, the last qualifying index stays.
            bool found = false;
            for (int i = 0; i < supportedendpoints.Count; i++)
            {
                if (defaultep == supportedendpoints[i])
                {
                    endpointfrommacro = defaultep;
                    found = true;
                }
            }
            if (found == false)
            {
                if (consumerep != -1)
                {
                    endpointfrommacro = consendpoints[0];
                }
            }
            LblJunk.Text = endpointfrommacro.ToString();
        }

        /// <summary>
        /// Compares the whole macro with altcodemacros entries 1 to 128 and returns 500 plus the
        /// first equal index, so 501 to 628, or 0 when none matches; entry 0 is never compared.
        /// </summary>
        private int ReadAltMacro(string macro)
        {
            for (int i = 1; i < 129; i++)
            {
                if (macro == altcodemacros[i])
                {
                    return (500 + i);
                }
            }
            return 0;
        }

        private int ReadModifierMouseMacro(string macro)
        {
            // 29 characters are ten bytes (10 × 3 − 1); a shorter string returns 0 before any
            // offset is read.
            if (macro.Length < 29) return 0;
            // holder is the third byte, the first step after a two-byte header. Example: "08 00 E1
            // F0 02 01 00 00 FE E1" has modifier E1, ends with FE E1, has F0 next and kind 2, so
            // it returns 101.
            string holder = macro.Substring(6, 2);
            string endcheck = macro.Substring(macro.Length - 5, 5);
            if (holder == "E0" || holder == "E1" || holder == "E2" || holder == "E3")
            {
                if (endcheck == "FE " + holder && macro.Substring(9, 2) == "F0")
                {
                    int type = HexToBin(macro.Substring(12, 2));
                    // Kinds 0 to 4 map as in the mouse branch of ClassifyMacros; kind 5 and any
                    // other kind return 0 here.
                    switch (type)
                    {
                        case 0:
                            if (macro.IndexOf("F0 00 FE F0 00 F0 00") != -1)
                            {
                                return 105;
                            }
                            else
                            {
                                return 100;
                            }
                        case 2:
                            return 101;
                        case 1:
                            return 102;
                        case 3:
                            return 103;
                        case 4:
                            return 104;
                        default:
                            break;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds readable text for a text macro by mapping each key byte through hidtoascii and
        /// stores it in description. A header of 00 00 or an empty macro returns early and leaves
        /// the old description in place.
        /// </summary>
        private void LoadDescription(int sc)
        {
            string holder = RemoveA0Macro(MyMacroTable[sc].macroj, sc);

            if (holder == "00 00") return;
            if (holder == "") return;

            if (holder.Substring(0, 2) == "FF")
            {
                holder = holder.Substring(12, holder.Length - 12);
            }
            else
            {
                holder = holder.Substring(6, holder.Length - 6);
            }

            string code = holder.Substring(0, 2);
            string description = "";
            if (code == "FB")
            {
                // Two characters drop FB, and Trim removes the separator after it.
                holder = holder.Substring(2, holder.Length - 2).Trim();
            }

            // lastbin holds the previous byte so the byte after FD or FE can be treated
            // differently. Once a shift byte is seen, shiftoffset moves lookups to the part of
            // hidtoascii that starts at 237.
            int lastbin = 0;
            int shiftoffset = 0;
            while (holder.Length > 0)
            {
                int bin = HexToBin(holder.Substring(0, 2));
                // The byte after FD is a delay, never a key, so it counts as no byte at all.
                if (lastbin == 253) bin = -1;
                if (bin < 232)
                {
                    // A shift byte right after FE sets the offset back to 0. Example: "E1 04 FE E1
                    // 05" looks up 04 at 237 + 4 and 05 at 5.
                    if (bin == 225 || bin == 229)
                    {           // if E1 or E5 (left or right shift)
                        shiftoffset = 237;
                        if (lastbin == 254)
                        {
                            shiftoffset = 0;
                        }
                    }
                    else if (lastbin != 254 && lastbin != 253)
                    {
                        int ch = hidtoascii[shiftoffset + bin];
                        string chstring = "";
                        // -1 in the table marks a byte with no character, shown as a filled
                        // square.
                        if (ch == -1)
                            chstring += "■";
                        else
                            chstring = char.ConvertFromUtf32(hidtoascii[shiftoffset + bin]);
                        
                        description += chstring;
                    }

                }

                // After a delay byte, lastbin becomes -1, so the byte that follows it is read
                // normally.
                lastbin = bin;
                if (holder.Length > 2)
                {
                    holder = holder.Substring(2, holder.Length - 2).Trim();
                }
                else
                {
                    holder = "";
                    break;
                }
            }
            MyMacroTable[sc].description = description;

            // While recording is running, the text is also shown in richTextBox2.
            if (BtnStart.Text == "Stop Recording")
            {
                richTextBox2.Text = description;
            }
        }

        /// <summary>
        /// Each of the five bits enables its tab and sets the matching label to the requirement
        /// text, and bit 1 controls both tabKeys and tabAltCodes. A cleared bit disables the tab
        /// and shows the incompatible text, except where the label already says the device does not
        /// support that kind, which is left in place.
        /// </summary>
        private void EnableTabsPerEndpoints(byte thisepbyte)
        {
            if ((thisepbyte & 1) == 1)
            {
                tabKeys.Enabled = true;
                label16.Text = "Requires keyboard endpoint";
                tabAltCodes.Enabled = true;
                label21.Text = "Requires keyboard endpoint";
            }
            else
            {
                tabKeys.Enabled = false;
                if (label16.Text != "Keyboard not supported by device") label16.Text = "Keyboard incompatible with current macros";
                tabAltCodes.Enabled = false;
                if (label21.Text != "Keyboard not supported by device") label21.Text = "Keyboard incompatible with current macros";
            }

            if ((thisepbyte & 2) == 2)
            {
                tabMouse.Enabled = true;
                label19.Text = "Requires mouse endpoint";
            }
            else
            {
                tabMouse.Enabled = false;
                if (label19.Text != "Mouse not supported by device") label19.Text = "Mouse incompatible with current macros";
            }

            if ((thisepbyte & 4) == 4)
            {
                tabJoy.Enabled = true;
                label20.Text = "Requires game controller endpoint";
            }
            else
            {
                tabJoy.Enabled = false;
                if (label20.Text != "Game Controller not supported by device") label20.Text = "Game Controller incompatible with current macros";
            }
            if ((thisepbyte & 8) == 8)
            {
                tabMedia.Enabled = true;
                LblRequiresMM.Text = "Requires multimedia endpoint";
            }
            else
            {
                tabMedia.Enabled = false;
                if (LblRequiresMM.Text != "Multimedia not supported by device") LblRequiresMM.Text = "Multimedia incompatible with current macros";
            }
            if ((thisepbyte & 16) == 16)
            {
                tabMIDI.Enabled = true;
                LblRequiresMidi.Text = "Requires MIDI endpoint";
            }
            else
            {
                tabMIDI.Enabled = false;
                if (LblRequiresMidi.Text != "MIDI not supported by device") LblRequiresMidi.Text = "MIDI incompatible with current macros";
            }
        }

        /// <summary>
        /// With groupBox1 or groupBox14 shown, a running recording is stopped first (hook removed,
        /// menu enabled again), then the selection is cleared and the device is written. With
        /// groupBox13 shown instead, backlighting is saved only when the device type offers it and
        /// blchanges is set.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (groupBox1.Visible || groupBox14.Visible)
            {
                // stop recording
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
                writeDeviceToolStripMenuItem_Click(this, null);
            }
            else if (groupBox13.Visible)
            {
                if (MyCoordsTable[devtype].blavailable || MyCoordsTable[devtype].blavailablergb)
                {
                    if (blchanges == true)    // write
                    {
                        BtnSaveBacklighting_Click(this, null);
                    }
                }
            }
        }

        private void readBacklighting()
        {
        }
    }
}
