/*
 * Turns the form's mouse, game-controller and media checkboxes into space-separated hex-byte macro
 * strings for the selected table entry, MyMacroTable[currentsc]. Each CheckedChanged handler first
 * unticks the boxes that may not be combined with the sender. A Set*Macro method (or, for game
 * buttons, the handler itself) then builds the string and records a macrotype code: 100s for
 * mouse, 200s for game and 300s for media. The string is swapped into macroj through RemoveMacro
 * and InsertA0Macro. The shared changeitchk flag lets one handler untick other boxes without their
 * handlers rebuilding anything. After a build, the text boxes are refreshed from macroj and
 * macrojraw, and most paths also redraw the icons for currentcid.
 */
using PIEHid32Net;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;


namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
        
    {

        
    #region MouseFormRoutines

        /// <summary>
        /// Takes the mouse action from the integer in the sender's Tag: 0 to 5 and 17 are buttons,
        /// 6 to 9 are Left, Right, Up and Down moves, 10 and 11 are the wheel and 12 is an absolute
        /// position. When exactly two arrows are ticked they merge into a diagonal tag, 13 to 16;
        /// every other change leaves the sender as the single choice.
        /// </summary>
        private void ChkMouseButtonLeft_CheckedChanged(object sender, EventArgs e)
        {
            // A false changeitchk means this event was raised by code unticking a box. The flag is
            // set back to true and the event is ignored, so no macro is rebuilt for the box being
            // cleared. Every programmatic untick below follows the pattern false, change Checked,
            // true.
            if (!changeitchk)
            {
                changeitchk = true;
                return;
            }

            CheckBox checkbox = (CheckBox)sender;

            // Saved before AllChecksOff runs, so the state the user gave the sender can be written
            // back afterwards.
            Boolean checktype = checkbox.Checked;

            // A missing or non-numeric Tag makes this line throw, so every mouse box needs an
            // integer Tag.
            Int32 mousetag = Convert.ToInt32(checkbox.Tag.ToString());

            if (mousetag < 6)
                ChkRepeatMouse.Checked = false;

            if (mousetag == 13)
                ChkRepeatMouse.Checked = false;

            // Counts the ticked arrow boxes, indices 6 to 9. The event fires after the sender's
            // state has changed, so the count already includes it: ticking Up while Left is ticked
            // gives 2.
            Int32 threebuttoncount = 0;
            for (Int32 count = 6; count < 10; count++)
                if (mousecommands[count].Checked)
                    threebuttoncount += 1;



            // The merge branch runs only when the sender is an arrow and exactly two arrows are
            // ticked; with one, three or four ticked arrows, or a non-arrow sender, the
            // single-choice path is taken.
            if (mousetag < 6 || mousetag > 9 || threebuttoncount > 2 || threebuttoncount < 2)
            {
                // Whatever AllChecksOff does to the sender, its saved state is written back on the
                // next line before the macro is built or removed.
                AllChecksOff(checkbox);
                checkbox.Checked = checktype;
                if (checkbox.Checked)
                    SetMouseMacro(mousetag);
                else
                {
                    // An unticked sender clears the entry: its macro is stripped and macrotype
                    // goes back to -1, the same value the game handler uses for a cleared entry.
                    MyMacroTable[currentsc].macroj = RemoveMacro(MyMacroTable[currentsc].macroj);
                    MyMacroTable[currentsc].macrotype = -1;
                }
            }
            else   //two arrows pressed
            {



                //other keys...
                for (Int32 count = 0; count < gamecommands.Count(); count++)
                {
                    // A merged move replaces everything else, so every ticked game, other and
                    // media box is unticked first. The changeitchk guard makes each of their
                    // handlers return without rebuilding.
                    if ((gamecommands[count] != null) && (gamecommands[count].Checked))
                    {
                        changeitchk = false;
                        gamecommands[count].Checked = false;
                        changeitchk = true;
                    }
                }


                for (Int32 count = 0; count < othercommands.Count(); count++)
                {
                    if ((othercommands[count] != null) && (othercommands[count].Checked))
                    {
                        changeitchk = false;
                        othercommands[count].Checked = false;
                        changeitchk = true;
                    }
                }


                for (Int32 count = 0; count < mediacommands.Count(); count++)
                {
                    if ((mediacommands[count] != null) && (mediacommands[count].Checked))
                    {
                        changeitchk = false;
                        mediacommands[count].Checked = false;
                        changeitchk = true;
                    }
                }


                // One pass over all mouse boxes. Non-arrow indices are unticked, and at each of
                // the four arrow indices the ticked pair is matched to a tag, so SetMouseMacro may
                // be called once per arrow index. Left 6 with Up 8 gives 13, Left with Down 9
                // gives 14, Right 7 with Up gives 15, and Right with Down gives 16. The sender
                // must be one half of the pair.
                for (Int32 count = 0; count < mousecommands.Count(); count++)
                {
                    if (mousecommands[count] != null)
                    {

                        if ((count < 6) || (count > 9))
                        {
                            if (mousecommands[count].Checked)
                            {
                                changeitchk = false;
                                mousecommands[count].Checked = false;
                                changeitchk = true;
                            }
                        }
                        else if ((mousecommands[6].Checked && mousetag == 8) ||
                            (mousecommands[8].Checked && mousetag == 6))

                            SetMouseMacro(13);
                        else if ((mousecommands[6].Checked && mousetag == 9) ||
                            (mousecommands[9].Checked && mousetag == 6))

                            SetMouseMacro(14);
                        else if ((mousecommands[7].Checked && mousetag == 8) ||
                            (mousecommands[8].Checked && mousetag == 7))

                            SetMouseMacro(15);
                        else if  ((mousecommands[7].Checked && mousetag == 9) ||
                            (mousecommands[9].Checked && mousetag == 7))
                            SetMouseMacro(16);
                        else if (mousecommands[12].Checked)
                            SetMouseMacro(12);
                        else 
                        {
                            // Reached when the two ticked arrows are opposite, Left with Right or
                            // Up with Down. The arrow that is not the sender is unticked, and only
                            // the sender's single move is built.
                            for (Int32 count1=6; count1 < 10; count1++)
                            {
                                if (mousecommands[count1].Checked && count1 != mousetag)
                                {
                                    changeitchk = false;
                                    mousecommands[count1].Checked = false;
                                    changeitchk = true;
                                }
                            }                       
                            SetMouseMacro(mousetag);
                        }
                    }
                }
            }

            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;
            ShowIconsSingle(currentcid,currentcid);
            ShowTarget(currentcid);

        }

        /// <summary>
        /// Builds the byte string for one mouse tag from the text boxes, the modifier boxes and the
        /// repeat option. It stores the string as the entry's macro and sets macrotype to 100 plus
        /// the tag, so tag 13 gives 113. A tag without a case leaves the string empty and leaves
        /// macrotype unchanged.
        /// </summary>
        private void SetMouseMacro(Int32 mousetag)
        {
            // Returns with nothing changed when devtype is -1, because the partner clearing below
            // indexes MyCoordsTable by devtype.
            if (devtype == -1)
                return;

            string mousemacro, mousemacro2, mousemacrou, modifiers, modifiersnoup;
            Int32 modlength, modlengthnoup;


            // For macrotypes 400 and 401, the entry layer2offset away is cleared as well: its
            // macro is stripped and its type set to -1. On layer index 1 the offset is subtracted,
            // so with offset 40 and currentsc 45 the cleared entry is 5.
            if ((MyMacroTable[currentsc].macrotype == 400) || (MyMacroTable[currentsc].macrotype == 401))
            {

                Int32 offset = MyCoordsTable[devtype].layer2offset;
                if (CboLayer.SelectedIndex == 1)
                    offset = -1 * offset;

                MyMacroTable[currentsc + offset].macrotype = -1;
                MyMacroTable[currentsc + offset].macroj =
                                    RemoveMacro(MyMacroTable[currentsc + offset].macroj);

            }


            mousemacro = "";
            mousemacro2 = "";
            mousemacrou = "";
            modifiers = "";
            modifiersnoup = "";

            // Each ticked modifier adds one press byte to modifiers and two release bytes, FE plus
            // the same code, to modifiersnoup. modlength and modlengthnoup count those bytes for
            // the length header. Shift gives E1, Ctrl E0, Alt E2 and Win E3, appended in that
            // order.
            modlength = 0;
            modlengthnoup = 0;
            if (ChkModShift.Checked)
            {
                modifiers = " E1";
                modifiersnoup = " FE E1";
                modlength += 1;
                modlengthnoup += 2;
            }
            if (ChkModCtrl.Checked)
            {
                modifiers += " E0";
                modifiersnoup += " FE E0";
                modlength += 1;
                modlengthnoup += 2;
            }
            if (ChkModAlt.Checked)
            {
                modifiers += " E2";
                modifiersnoup += " FE E2";
                modlength += 1;
                modlengthnoup += 2;
            }
            if (ChkModWin.Checked)
            {
                modifiers += " E3";
                modifiersnoup += " FE E3";
                modlength += 1;
                modlengthnoup += 2;
            }



            // In the button cases, the first header byte counts the press part (modifiers, then F0
            // and the button code). The second counts the release part (FE F0 code, then FE and
            // each modifier). With Shift and Ctrl, tag 0 gives 4 and 7 and the body E1 E0 F0 00 FE
            // F0 00 FE E1 FE E0. With repeat, the first byte counts everything after a 00 second
            // byte, FB included: 6 + 2 + 4 = 12.
            switch (mousetag)
            {
                case 0:
                    if (ChkRepeatMouse.Checked)
                        mousemacro = BinToHex((byte)(6 + modlength + modlengthnoup)) + " 00 FB" + modifiers + " F0 00 FE F0 00" + modifiersnoup;
                    else
                        mousemacro = BinToHex((byte)(2 + modlength)) + " " + BinToHex((byte)(3 + modlengthnoup)) + modifiers + " F0 00 FE F0 00" + modifiersnoup;
                    MyMacroTable[currentsc].macrotype = 100;
                    break;
                case 17:
                    if (ChkRepeatMouse.Checked)
                        mousemacro = BinToHex((byte)(6 + modlength + modlengthnoup)) + " 00 FB" + modifiers + " F0 05 FE F0 05" + modifiersnoup;
                    else
                        mousemacro = BinToHex((byte)(2 + modlength)) + " " + BinToHex((byte)(3 + modlengthnoup)) + modifiers + " F0 05 FE F0 05" + modifiersnoup;
                    MyMacroTable[currentsc].macrotype = 117;
                    break;
                case 1:
                    if (ChkRepeatMouse.Checked)
                        mousemacro = BinToHex((byte)(6 + modlength + modlengthnoup)) + " 00 FB" + modifiers + " F0 02 FE F0 02" + modifiersnoup;
                    else
                        mousemacro = BinToHex((byte)(2 + modlength)) + " " + BinToHex((byte)(3 + modlengthnoup)) + modifiers + " F0 02 FE F0 02" + modifiersnoup;
                    MyMacroTable[currentsc].macrotype = 101;
                    break;
                case 2:
                    if (ChkRepeatMouse.Checked)
                        mousemacro = BinToHex((byte)(6 + modlength + modlengthnoup)) + " 00 FB" + modifiers + " F0 01 FE F0 01" + modifiersnoup;
                    else
                        mousemacro = BinToHex((byte)(2 + modlength)) + " " + BinToHex((byte)(3 + modlengthnoup)) + modifiers + " F0 01 FE F0 01" + modifiersnoup;
                    MyMacroTable[currentsc].macrotype = 102;
                    break;
                case 3:
                    if (ChkRepeatMouse.Checked)
                        mousemacro = BinToHex((byte)(6 + modlength + modlengthnoup)) + " 00 FB" + modifiers + " F0 03 FE F0 03" + modifiersnoup;
                    else
                        mousemacro = BinToHex((byte)(2 + modlength)) + " " + BinToHex((byte)(3 + modlengthnoup)) + modifiers + " F0 03 FE F0 03" + modifiersnoup;
                    MyMacroTable[currentsc].macrotype = 103;
                    break;
                case 4:
                    if (ChkRepeatMouse.Checked)
                        mousemacro = BinToHex((byte)(6 + modlength + modlengthnoup)) + " 00 FB" + modifiers + " F0 04 FE F0 04" + modifiersnoup;
                    else
                        mousemacro = BinToHex((byte)(2 + modlength)) + " " + BinToHex((byte)(3 + modlengthnoup)) + modifiers + " F0 04 FE F0 04" + modifiersnoup;
                    MyMacroTable[currentsc].macrotype = 104;
                    break;
                // Tag 5 sends two F0 00 press-release pairs before the closing release. Its press
                // part is therefore 7 bytes plus the modifiers, and its repeat total is 11 plus
                // both modifier counts.
                case 5:
                    if (ChkRepeatMouse.Checked)
                        mousemacro = BinToHex((byte)(11 + modlength + modlengthnoup)) + " 00 FB" + modifiers + " F0 00 FE F0 00 F0 00 FE F0 00" + modifiersnoup;
                    else
                        mousemacro = BinToHex((byte)(7 + modlength)) + " " + BinToHex((byte)(3 + modlengthnoup)) + modifiers + " F0 00 FE F0 00 F0 00 FE F0 00" + modifiersnoup;
                    MyMacroTable[currentsc].macrotype = 105;
                    break;
                // Arrow and wheel tags send one entry with the amount, then a second entry that
                // sets the same axis back to 00. The header is 2 and 2, or 3 and 2 when the FB
                // repeat byte is added to the first part. Left and Right use F4, Up and Down use
                // F5, and the wheel uses F7.
                case 6:
                    // Left is sent as a negative amount in one byte: TxtMouseLeft 10 gives -10 +
                    // 256 = 246. Text that is not an integer makes Convert.ToInt32 throw.
                    mousemacrou = BinToHex((byte)(Convert.ToInt32(TxtMouseLeft.Text) * -1 + 256));
                    if (ChkRepeatMouse.Checked)
                        mousemacro = "03 02 FB F4 " + mousemacrou + " F4 00";
                    else
                        mousemacro = "02 02 F4 " + mousemacrou + " F4 00";
                    MyMacroTable[currentsc].macrotype = 106;
                    break;
                case 7:
                    // Right uses the typed value as it stands; a value above 255 keeps only its
                    // low byte through the cast, so 300 becomes 44.
                    mousemacrou = BinToHex((byte)(Convert.ToInt32(TxtMouseRight.Text)));
                    if (ChkRepeatMouse.Checked)
                        mousemacro = "03 02 FB F4 " + mousemacrou + " F4 00";
                    else
                        mousemacro = "02 02 F4 " + mousemacrou + " F4 00";

                    MyMacroTable[currentsc].macrotype = 107;
                    break;
                case 8:
                    // Up is negated in the same way as Left, while Down, like Right, stays
                    // positive.
                    mousemacrou = BinToHex((byte)(Convert.ToInt32(TxtMouseUp.Text) * -1 + 256));
                    if (ChkRepeatMouse.Checked)
                        mousemacro = "03 02 FB F5 " + mousemacrou + " F5 00";
                    else
                        mousemacro = "02 02 F5 " + mousemacrou + " F5 00";
                    MyMacroTable[currentsc].macrotype = 108;
                    break;
                case 9:
                    mousemacrou = BinToHex((byte)(Convert.ToInt32(TxtMouseDown.Text)));
                    if (ChkRepeatMouse.Checked)
                        mousemacro = "03 02 FB F5 " + mousemacrou + " F5 00";
                    else
                        mousemacro = "02 02 F5 " + mousemacrou + " F5 00";
                    MyMacroTable[currentsc].macrotype = 109;
                    break;
                case 10:
                    // The wheel is the other way round from the arrows: ScrollUp stays positive
                    // and ScrollDown is negated.
                    mousemacrou = BinToHex((byte)(Convert.ToInt32(TxtMouseScrollUp.Text)));
                    if (ChkRepeatMouse.Checked)
                        mousemacro = "03 02 FB F7 " + mousemacrou + " F7 00";
                    else
                        mousemacro = "02 02 F7 " + mousemacrou + " F7 00";
                    MyMacroTable[currentsc].macrotype = 110;
                    break;
                case 11:
                    mousemacrou = BinToHex((byte)(Convert.ToInt32(TxtMouseScrollDown.Text) * -1 + 256));
                    if (ChkRepeatMouse.Checked)
                        mousemacro = "03 02 FB F7 " + mousemacrou + " F7 00";
                    else
                        mousemacro = "02 02 F7 " + mousemacrou + " F7 00";
                    MyMacroTable[currentsc].macrotype = 111;
                    break;
                // Absolute position has no repeat form. X and Y are each split into a low byte and
                // then a high byte after the fixed F3 prefix: X 300 gives low 44 and high 1.
                case 12:
                    Int32 absxveri = Convert.ToInt32(txtAbsX.Text);
                    Int32 absyveri = Convert.ToInt32(txtAbsY.Text);
                    string absxlow = BinToHex((byte)absxveri);
                    string absxhigh = BinToHex((byte)(absxveri >> 8));
                    string absylow = BinToHex((byte)absyveri);
                    string absyhigh = BinToHex((byte)(absyveri >> 8));
                    mousemacro= "0A 00 F3 00 C0 00 C0 F3 " + absxlow + " " + absxhigh+ " " + absylow + " " + absyhigh;
                    MyMacroTable[currentsc].macrotype = 112;
                    break;

                // A diagonal puts the horizontal amount after F4 and the vertical amount after F5
                // in one four-byte press part, then sets both axes back to 00. Signs follow the
                // single arrows, so tag 13 negates both the Left and Up values.
                case 13:
                    mousemacrou = BinToHex((byte)(Convert.ToInt32(TxtMouseLeft.Text) * -1 + 256));
                    mousemacro2 = BinToHex((byte)(Convert.ToInt32(TxtMouseUp.Text) * -1 + 256));
                    if (ChkRepeatMouse.Checked)
                        mousemacro = "05 04 FB F4 " + mousemacrou + " F5 " + mousemacro2 + " F4 00 F5 00";
                    else
                        mousemacro = "04 04 F4 " + mousemacrou + " F5 " + mousemacro2 + " F4 00 F5 00";
                    MyMacroTable[currentsc].macrotype = 113;
                    break;
                case 14:
                    mousemacrou = BinToHex((byte)(Convert.ToInt32(TxtMouseLeft.Text) * -1 + 256));
                    mousemacro2 = BinToHex((byte)(Convert.ToInt32(TxtMouseDown.Text)));
                    if (ChkRepeatMouse.Checked)
                        mousemacro = "05 04 FB F4 " + mousemacrou + " F5 " + mousemacro2 + " F4 00 F5 00";
                    else
                        mousemacro = "04 04 F4 " + mousemacrou + " F5 " + mousemacro2 + " F4 00 F5 00";
                    MyMacroTable[currentsc].macrotype = 114;
                    break;
                case 15:
                    mousemacrou = BinToHex((byte)(Convert.ToInt32(TxtMouseRight.Text)));
                    mousemacro2 = BinToHex((byte)(Convert.ToInt32(TxtMouseUp.Text) * -1 + 256));
                    if (ChkRepeatMouse.Checked)
                        mousemacro = "05 04 FB F4 " + mousemacrou + " F5 " + mousemacro2 + " F4 00 F5 00";
                    else
                        mousemacro = "04 04 F4 " + mousemacrou + " F5 " + mousemacro2 + " F4 00 F5 00";
                    MyMacroTable[currentsc].macrotype = 115;
                    break;
                case 16:
                    mousemacrou = BinToHex((byte)(Convert.ToInt32(TxtMouseRight.Text)));
                    mousemacro2 = BinToHex((byte)(Convert.ToInt32(TxtMouseDown.Text)));
                    if (ChkRepeatMouse.Checked)
                        mousemacro = "05 04 FB F4 " + mousemacrou + " F5 " + mousemacro2 + " F4 00 F5 00";
                    else
                        mousemacro = "04 04 F4 " + mousemacrou + " F5 " + mousemacro2 + " F4 00 F5 00";
                    MyMacroTable[currentsc].macrotype = 116;
                    break;


            }


            // The new string is inserted into what RemoveMacro returns, not into the old macroj.
            // The changes flag marks unsaved work, and the window title gains an asterisk only
            // when a file is selected.
            MyMacroTable[currentsc].macroj = InsertA0Macro(
                                            RemoveMacro(MyMacroTable[currentsc].macroj), mousemacro);
            changes = true;




            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;
            if (selectedfile != "") this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";

            ShowIconsSingle(currentcid,currentcid);

        }


        /// <summary>
        /// Rebuilds the macro when a modifier changes, using the first ticked box among indices 0
        /// to 5; those are button cases that read the modifiers. With none of them ticked nothing
        /// happens, and there is no changeitchk check here.
        /// </summary>
        private void ChkModShift_CheckedChanged(object sender, EventArgs e)
        {


            for (Int32 count = 0; count < 6; count++)
            {
                if (mousecommands[count].Checked)
                {
                    SetMouseMacro(count);
                    return;
                }
            }

        }

        /// <summary>
        /// Rebuilds the current mouse macro in the form that the repeat option now selects, then
        /// refreshes the views.
        /// </summary>
        private void ChkRepeatMouse_CheckedChanged(object sender, EventArgs e)
        {

            // An untick made by code with changeitchk false is ignored once; an untick made with
            // the flag true, such as the one in the mouse handler, rebuilds here.
            if (!changeitchk)
            {
                changeitchk = true;
                return;
            }

            // The first ticked index is taken as the tag. A ticked Left or Right (6, 7) with a
            // ticked Up or Down (8, 9) is the diagonal: 13 plus 2 for Right and 1 for Down.
            for (Int32 count = 0; count < mousecommands.Count(); count++)
            {
                if (mousecommands[count] != null && mousecommands[count].Checked)
                {
                    if ((count == 6 || count == 7) && (mousecommands[8].Checked || mousecommands[9].Checked))
                        SetMouseMacro(13 + (count - 6) * 2 + (mousecommands[9].Checked ? 1 : 0));
                    else
                        SetMouseMacro(count);
                    // Stops at the first ticked box. A second arrow is covered by the diagonal
                    // formula rather than by its own call: Right 7 with Down 9 gives 13 + 2 + 1 =
                    // 16.
                    break;
                }
            }
            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);
        }

        #endregion

        #region GameFormRoutines


        /// <summary>
        /// Builds one game-button macro from all ticked button boxes 0 to 31 together, so several
        /// buttons can go into one macro. Before that, the hat, axis and other game boxes (32
        /// upward) are unticked, and so are all other, media and mouse boxes.
        /// </summary>
        private void ChkGame1_CheckedChanged(object sender, EventArgs e)
        {

            //unselect any mouse commands
            if (!changeitchk)
            {
                changeitchk = true;
                return;
            }

            // Starting at 32 leaves the button boxes 0 to 31 as they are, because they are
            // combined below.
            for (Int32 count = 32; count < gamecommands.Count(); count++)
            {
                if ((gamecommands[count] != null) && (gamecommands[count].Checked))
                {
                    changeitchk = false;
                    gamecommands[count].Checked = false;
                    changeitchk = true;
                }
            }


            for (Int32 count = 0; count < othercommands.Count(); count++)
            {
                if ((othercommands[count] != null) && (othercommands[count].Checked))
                {
                    changeitchk = false;
                    othercommands[count].Checked = false;
                    changeitchk = true;
                }
            }


            for (Int32 count = 0; count < mediacommands.Count(); count++)
            {
                if ((mediacommands[count] != null) && (mediacommands[count].Checked))
                {
                    changeitchk = false;
                    mediacommands[count].Checked = false;
                    changeitchk = true;
                }
            }


            for (Int32 count = 0; count < mousecommands.Count(); count++)
            {
                if ((mousecommands[count] != null) && (mousecommands[count].Checked))
                {
                    changeitchk = false;
                    mousecommands[count].Checked = false;
                    changeitchk = true;
                }
            }
            // macrotype stays -1 unless at least one button is found ticked below.
            MyMacroTable[currentsc].macrotype = -1;



            string gamemacro, gamemdown;
            Int32 gamelength, gameuplength;

            gamemacro = "";
            gamemdown = "";
            gamelength = 0;
            gameuplength = 0;

            // Indices 0 to 31 are read without a null check, so all 32 button boxes must exist.
            // Button i is pressed with E8 i and released with E8 i+128: buttons 0 and 5 give E8 00
            // E8 05, then E8 80 E8 85.
            for (Int32 i = 0; i < 32; i++)
            {

                if (gamecommands[i].Checked)
                {
                    String strbin = BinToHex((byte)i);
                    String strup = BinToHex((byte)(i + 128));

                    gamemacro = gamemacro + " E8 " + strbin;
                    gamemdown = gamemdown + " E8 " + strup;
                    gamelength += 2;
                    gameuplength += 2;
                }
            }


            gamemacro = gamemacro.Trim();
            gamemdown = gamemdown.Trim();

            // The plain header gives press bytes then release bytes, 4 and 4 for two buttons. The
            // repeat header gives all bytes plus one for FB, then 00, so 9 for two buttons.
            if (gamemacro != "")
            {

                if (ChkGameRepeat.Checked)
                    gamemacro = BinToHex((byte)(gamelength + gameuplength + 1)) + " 00 FB " + gamemacro + " " + gamemdown;
                else
                    gamemacro = BinToHex((byte)(gamelength)) + " " + BinToHex((byte)(gameuplength)) + " " + gamemacro + " " + gamemdown;

                MyMacroTable[currentsc].macrotype = 200;
            }


            // With no button ticked, the empty string is inserted after the old macro has been
            // stripped.
            MyMacroTable[currentsc].macroj = InsertA0Macro(
            RemoveMacro(MyMacroTable[currentsc].macroj), gamemacro);




            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);

        }

        /// <summary>
        /// Builds the macro for one hat, axis, throttle or slider tag, 32 to 46, and sets macrotype
        /// to 200 plus the tag. The devtype guard and the partner clearing work as in
        /// SetMouseMacro.
        /// </summary>
        private void SetGameMacro(Int32 gametag)
        {
            if (devtype == -1)
                return;



            string gamemacro;
     

            if ((MyMacroTable[currentsc].macrotype == 400) || (MyMacroTable[currentsc].macrotype == 401))
            {

                Int32 offset = MyCoordsTable[devtype].layer2offset;
                if (CboLayer.SelectedIndex == 1)
                    offset = -1 * offset;

                MyMacroTable[currentsc + offset].macrotype = -1;
                MyMacroTable[currentsc + offset].macroj =
                                    RemoveMacro(MyMacroTable[currentsc + offset].macroj);

            }

            // Prefix for the hat cases: 2 press and 2 release bytes, or 5 bytes after 00 with FB
            // for repeat. Cases 41 to 46 overwrite the whole string, so this prefix is kept only
            // for 32 to 40.
            gamemacro = "02 02 ";
            if (ChkGameRepeat.Checked)
                gamemacro = "05 00 FB ";


            switch (gametag)
            {
                // A hat tag sends EB followed by 00 to 08, and its release is always EB 08; tag 40
                // therefore sends EB 08 both times.
                case 32:
                    gamemacro += "EB 00 EB 08";
                    MyMacroTable[currentsc].macrotype = 232;
                    break;
                case 33:
                    gamemacro += "EB 01 EB 08";
                    MyMacroTable[currentsc].macrotype = 233;
                    break;
                case 34:
                    gamemacro += "EB 02 EB 08";
                    MyMacroTable[currentsc].macrotype = 234;
                    break;
                case 35:
                    gamemacro += "EB 03 EB 08";
                    MyMacroTable[currentsc].macrotype = 235;
                    break;
                case 36:
                    gamemacro += "EB 04 EB 08";
                    MyMacroTable[currentsc].macrotype = 236;
                    break;
                case 37:
                    gamemacro += "EB 05 EB 08";
                    MyMacroTable[currentsc].macrotype = 237;
                    break;
                case 38:
                    gamemacro += "EB 06 EB 08";
                    MyMacroTable[currentsc].macrotype = 238;
                    break;
                case 39:
                    gamemacro += "EB 07 EB 08";
                    MyMacroTable[currentsc].macrotype = 239;
                    break;
                case 40:
                    gamemacro += "EB 08 EB 08";
                    MyMacroTable[currentsc].macrotype = 240;
                    break;
                // For relative X and Y, X goes in as a signed byte and Y is negated first. X -3
                // gives 253; Y 4 becomes -4, which the byte cast turns into 252; Y -4 gives 4 +
                // 256, which the cast turns into 4.
                case 41:
                    string relx = "";
                    string rely = "";

                    if (Convert.ToInt32(txtXrel.Text) < 0)
                        relx = BinToHex((byte)(Convert.ToInt32(txtXrel.Text) + 256));
                    else
                        relx = BinToHex((byte)(Convert.ToInt32(txtXrel.Text)));

                    if (Convert.ToInt32(txtYrel.Text) < 0)
                        rely = BinToHex((byte)(-1 * Convert.ToInt32(txtYrel.Text) + 256));
                     else
                        rely = BinToHex((byte)(-1 * Convert.ToInt32(txtYrel.Text)));

                    // 3 bytes follow the 00 header, or 4 with FB in front for repeat.
                    gamemacro = "03 00 EC " + relx + " " + rely;

                    if (ChkGameRepeat.Checked)
                        gamemacro = "04 00 FB EC " + relx + " " + rely;

                    MyMacroTable[currentsc].macrotype = 241;
                    break;

                // Relative Z is negated the same way as Y, so 2 gives 254.
                case 42:
                    string relz = "";

                    if (Convert.ToInt32(txtZrel.Text) < 0)
                        relz = BinToHex((byte)(-1 * Convert.ToInt32(txtZrel.Text) + 256));
                    else
                        relz = BinToHex((byte)(-1 * Convert.ToInt32(txtZrel.Text)));


                    gamemacro = "02 00 ED " + relz;

                    if (ChkGameRepeat.Checked)
                        gamemacro = "03 00 FB ED " + relz;

                    MyMacroTable[currentsc].macrotype = 242;
                    break;
                // Absolute X and Y follow the relative rules, with Y negated, but use E9 and have
                // no repeat form. Cases 44 to 46 write an unnegated signed byte after EA, EE or
                // EF.
                case 43:
                    string absx1 = "";
                    string absy1 = "";

                    if (Convert.ToInt32(txtXabs.Text) < 0)
                        absx1 = BinToHex((byte)(Convert.ToInt32(txtXabs.Text) + 256));
                    else
                        absx1 = BinToHex((byte)(Convert.ToInt32(txtXabs.Text)));

                    if (Convert.ToInt32(txtYabs.Text) < 0)
                        absy1 = BinToHex((byte)(-1 * Convert.ToInt32(txtYabs.Text) + 256));
                    else
                        absy1 = BinToHex((byte)(-1 * Convert.ToInt32(txtYabs.Text)));





                    gamemacro = "03 00 E9 " + absx1 + " " + absy1;
                    MyMacroTable[currentsc].macrotype = 243;
                    break;
                case 44:
                    string absz1 = "";

                    if (Convert.ToInt32(txtZrabs.Text) < 0)
                        absz1 = BinToHex((byte)(Convert.ToInt32(txtZrabs.Text) + 256));
                    else
                        absz1 = BinToHex((byte)(Convert.ToInt32(txtZrabs.Text)));

                     gamemacro = "02 00 EA " + absz1;
                    MyMacroTable[currentsc].macrotype = 244;
                    break;
                case 45:
                    string throttlea = "";

                    if (Convert.ToInt32(txtZabs.Text) < 0)
                        throttlea = BinToHex((byte)(Convert.ToInt32(txtZabs.Text) + 256));
                    else
                        throttlea = BinToHex((byte)(Convert.ToInt32(txtZabs.Text)));

                     gamemacro = "02 00 EE " + throttlea;
                    MyMacroTable[currentsc].macrotype = 245;
                    break;

                case 46:
                    string sliderva = "";

                    if (Convert.ToInt32(txtSliderabs.Text) < 0)
                        sliderva = BinToHex((byte)(Convert.ToInt32(txtSliderabs.Text) + 256));
                    else
                        sliderva = BinToHex((byte)(Convert.ToInt32(txtSliderabs.Text)));

                     gamemacro = "02 00 EF " + sliderva;
                    MyMacroTable[currentsc].macrotype = 246;
                    break;




            }


            // Replaces the entry's macro, marks unsaved changes, adds the title asterisk when a
            // file is selected and refreshes the views.
            MyMacroTable[currentsc].macroj = InsertA0Macro(
                                RemoveMacro(MyMacroTable[currentsc].macroj), gamemacro);
            changes = true;
            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;

            if (selectedfile != "") this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);
        }

        /// <summary>
        /// Single-choice handler for the hat and axis boxes. The sender's integer Tag selects the
        /// SetGameMacro case, and unticking clears the entry to macrotype -1.
        /// </summary>
        private void ChkGameHat1_CheckedChanged(object sender, EventArgs e)
        {

            if (!changeitchk)
            {
                changeitchk = true;
                return;
            }

            CheckBox checkbox = (CheckBox)sender;
            Boolean checktype = checkbox.Checked;
            Int32 gametag = Convert.ToInt32(checkbox.Tag.ToString());

            // The sender's saved state is written back after AllChecksOff, so the user's tick or
            // untick decides whether a macro is built.
            AllChecksOff(checkbox);
            checkbox.Checked = checktype;
            if (checkbox.Checked)
                SetGameMacro(gametag);
            else
            {
                MyMacroTable[currentsc].macroj = RemoveMacro(MyMacroTable[currentsc].macroj);
                MyMacroTable[currentsc].macrotype = -1;
            }
            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);
            
        }

        /// <summary>
        /// Rebuilds the current game macro when repeat is toggled, choosing the builder by
        /// macrotype. 200 means buttons; 201 to 299 names the box by its offset, so 235 passes
        /// gamecommands[35] as sender. Passing null for the event argument works because neither
        /// handler reads it.
        /// </summary>
        private void ChkGameRepeat_CheckedChanged(object sender, EventArgs e)
        {
            if (MyMacroTable[currentsc].macrotype == 200)
                ChkGame1_CheckedChanged(this, null);
            else if (MyMacroTable[currentsc].macrotype > 200 && MyMacroTable[currentsc].macrotype < 300)
            {
                Int32 refcheck = MyMacroTable[currentsc].macrotype - 200;
                ChkGameHat1_CheckedChanged(gamecommands[refcheck], null);
            }

        }

        #endregion

        #region MediaFormRoutines

        /// <summary>
        /// Builds the byte string for one media tag, 0 to 24, and sets macrotype to 300 plus the
        /// tag. The devtype guard and the partner clearing work as in SetMouseMacro; icons and
        /// target are not redrawn here.
        /// </summary>
        private void SetMediaMacro(Int32 mediatag)
        {
            if (devtype == -1)
                return;


            if ((MyMacroTable[currentsc].macrotype == 400) || (MyMacroTable[currentsc].macrotype == 401))
            {

                Int32 offset = MyCoordsTable[devtype].layer2offset;
                if (CboLayer.SelectedIndex == 1)
                    offset = -1 * offset;

                MyMacroTable[currentsc + offset].macrotype = -1;
                MyMacroTable[currentsc + offset].macroj =
                                    RemoveMacro(MyMacroTable[currentsc + offset].macroj);

            }

            string mediamacro, hex1, hex2;
            mediamacro = "";
  

            hex1 = "";
            hex2 = "";

            switch (mediatag)
            {
                // Most tags use a ten-byte body: FC 03 E1 with a two-byte code, low byte first,
                // then FC 03 E1 00 00. The header 0A 00 counts all ten bytes in its first byte.
                // The repeat form 05 05 splits them into the five-byte entry with the code and the
                // five-byte entry of zeros.
                case 0:
                    mediamacro = "0A 00 FC 03 E1 CD 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 300;
                    break;

                case 1:
                    mediamacro = "0A 00 FC 03 E1 E9 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 301;
                    // Repeat applies only to the tags that test ChkRepeatMedia, and only while
                    // that box is both enabled and ticked.
                    if (ChkRepeatMedia.Enabled && ChkRepeatMedia.Checked)
                        mediamacro = "05 05 FC 03 E1 E9 00 FC 03 E1 00 00";
                    break;
                case 2:
                    mediamacro = "0A 00 FC 03 E1 EA 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 302;
                    if (ChkRepeatMedia.Enabled && ChkRepeatMedia.Checked)
                        mediamacro = "05 05 FC 03 E1 EA 00 FC 03 E1 00 00";
                    break;
                case 3:
                    mediamacro = "0A 00 FC 03 E1 E2 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 303;
                    break;

                //media player
                case 4:
                    mediamacro = "0A 00 FC 03 E1 B7 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 304;
                    break;

                case 5:
                    mediamacro = "0A 00 FC 03 E1 B5 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 305;
                    if (ChkRepeatMedia.Enabled && ChkRepeatMedia.Checked)
                        mediamacro = "05 05 FC 03 E1 B5 00 FC 03 E1 00 00";
                    break;
                case 6:
                    mediamacro = "0A 00 FC 03 E1 B6 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 306;
                    if (ChkRepeatMedia.Enabled && ChkRepeatMedia.Checked)
                        mediamacro = "05 05 FC 03 E1 B6 00 FC 03 E1 00 00";
                    break;
                case 7:
                    mediamacro = "0A 00 FC 03 E1 B8 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 307;
                    break;

                //browser
                case 8:
                    mediamacro = "0A 00 FC 03 E1 23 02 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 308;
                    break;
                case 9:
                    mediamacro = "0A 00 FC 03 E1 24 02 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 309;
                    break;
                case 10:
                    mediamacro = "0A 00 FC 03 E1 40 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 310;
                    break;
                case 11:
                    mediamacro = "0A 00 FC 03 E1 21 02 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 311;
                    break;

                case 12:
                    mediamacro = "0A 00 FC 03 E1 83 01 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 312;
                    break;
                case 13:
                    mediamacro = "0A 00 FC 03 E1 8A 01 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 313;
                    break;
                case 14:
                    mediamacro = "0A 00 FC 03 E1 8D 01 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 314;
                    break;
                case 15:
                    mediamacro = "0A 00 FC 03 E1 8E 01 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 315;
                    break;

                case 16:
                    mediamacro = "0A 00 FC 03 E1 42 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 316;
                    if (ChkRepeatMedia.Enabled && ChkRepeatMedia.Checked)
                        mediamacro = "05 05 FC 03 E1 42 00 FC 03 E1 00 00";
                    break;

                case 17:
                    mediamacro = "0A 00 FC 03 E1 43 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 317;
                    if (ChkRepeatMedia.Enabled && ChkRepeatMedia.Checked)
                        mediamacro = "05 05 FC 03 E1 43 00 FC 03 E1 00 00";
                    break;

                case 18:
                    mediamacro = "0A 00 FC 03 E1 44 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 318;
                    if (ChkRepeatMedia.Enabled && ChkRepeatMedia.Checked)
                        mediamacro = "05 05 FC 03 E1 44 00 FC 03 E1 00 00";
                    break;

                case 19:
                    mediamacro = "0A 00 FC 03 E1 45 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 319;
                    if (ChkRepeatMedia.Enabled && ChkRepeatMedia.Checked)
                        mediamacro = "05 05 FC 03 E1 45 00 FC 03 E1 00 00";
                    break;

                case 20:
                    mediamacro = "0A 00 FC 03 E1 46 00 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 320;
                    break;

                // Tags 21 and 22 use the shorter FC 02 E2 form with a one-byte code, eight bytes
                // in all.
                case 21:
                    mediamacro = "08 00 FC 02 E2 02 FC 02 E2 00";
                    MyMacroTable[currentsc].macrotype = 321;
                    break;
                case 22:
                    mediamacro = "08 00 FC 02 E2 04 FC 02 E2 00";
                    MyMacroTable[currentsc].macrotype = 322;
                    break;
                // Custom code: only the first four characters of txtCustomMedia are read, as two
                // hex byte strings, and fewer than four make Substring throw.
                case 23:
                    try
                    {
                        hex1 = txtCustomMedia.Text.Substring(0, 2);
                        hex2 = txtCustomMedia.Text.Substring(2, 2);
                        // The results are discarded; HexToBin is called only so that any exception
                        // it throws is caught here. The method then returns after the message,
                        // before the entry's own macro is touched.
                        HexToBin(hex1);
                        HexToBin(hex2);
                    }
                    catch
                    {
                        MessageBox.Show("Invalid Entry-4 digit hex number required");
                        return;
                    }
                    // The code is typed high byte first and stored low byte first, as in the
                    // fixed entries: 00CD becomes "CD 00".
                    mediamacro = "0A 00 FC 03 E1 " + hex2 + " " + hex1 + " FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 323;
                    break;
                case 24:
                    mediamacro = "0A 00 FC 03 E1 92 01 FC 03 E1 00 00";
                    MyMacroTable[currentsc].macrotype = 324;
                    break;

            }


            // As in the other builders, the stripped macro receives the new string, changes is
            // set, and the title asterisk appears only when selectedfile is not empty.
            MyMacroTable[currentsc].macroj = InsertA0Macro(
                                RemoveMacro(MyMacroTable[currentsc].macroj), mediamacro);
            changes = true;



            TxtCustom.Text = MyMacroTable[currentsc].macroj;
            TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;
            if (selectedfile != "") this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";

        }

        #endregion
    }
}
