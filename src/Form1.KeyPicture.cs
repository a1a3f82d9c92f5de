/*
 * Turns mouse actions on the device picture into edits of the key tables. Each handler scales the
 * pointer by graphiczoom and tests it against the per-key rectangles in MyCoordsTable[devtype].
 * The visible panel decides what a hit means: choosing the key whose macro is edited, building a
 * multi-key group checked by IsValidKey, or toggling a key's backlight bank and sending the new
 * state to the selected device. The handlers share currentcid, currentsc and selectedkeys with the
 * drawing, macro and LCD code, so ShowTarget, ShowMacro and ShowLCDText read whatever key the last
 * click left set. Hovering uses the same hit-test to show the key's name as a tooltip.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PIEHid32Net;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Dispatches a click by the visible panel, checked in the order groupBox1, groupBox14,
        /// groupBox13; if none of them is visible the click does nothing. Without a device type, or
        /// in Duplicate Mode, it returns before any state is touched.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (devtype == -1) { return; }
            if (duplicateModeToolStripMenuItem.Checked)
            {
                MessageBox.Show("No changes allowed in Duplicate Mode.", title, MessageBoxButtons.OK);
                return;
            }
            Point mouseDownLocation = new Point(e.X, e.Y);
            // Saved before any branch changes currentcid, so the macro branch can restore it when
            // a click is refused and pass it to ShowIconsSingle as the previously chosen key.
            lastcurrentcid = currentcid;
            int x, y, q, cid;
            if (groupBox1.Visible)
            {
                // A left-click refused on an output pin puts the previous key back as the current
                // one, so later macro edits still go to it.
                int lastcurrentsc = currentsc;
                string lastgrouptext = groupBox1.Text, lastinstruction = LblInstruction.Text;
                // Copied to an array because selectedkeys is cleared just below; keeplastkey puts
                // these entries back.
                int[] lastselectedkeys = selectedkeys.ToArray();
                Action keeplastkey = () =>
                {
                    currentcid = lastcurrentcid;
                    currentsc = lastcurrentsc;
                    groupBox1.Text = lastgrouptext;
                    LblInstruction.Text = lastinstruction;
                    selectedkeys.Clear();
                    selectedkeys.AddRange(lastselectedkeys);
                };
                // The selection is emptied and the picture repainted before the hit-test, so a
                // click on empty space leaves no key selected.
                selectedkeys.Clear();
                pictureBox1.Refresh();
                Application.DoEvents();
                // Pointer coordinates are divided by graphiczoom to bring them into the table's
                // unzoomed units before they are compared with the key rectangles.
                x = Convert.ToInt32(mouseDownLocation.X / MyCoordsTable[devtype].graphiczoom);
                y = Convert.ToInt32(mouseDownLocation.Y / MyCoordsTable[devtype].graphiczoom);
                cid = 0;
                // Tests every index from 0 to MAX_CID - 1 against x1..x2p and y1..y2p. When
                // rectangles overlap, the highest matching index wins because each later match
                // overwrites cid. If nothing matches, cid stays 0, which every branch treats as a
                // miss.
                for (q = 0; q < MAX_CID; q++)
                {
                    if ((x >= MyCoordsTable[devtype].x1[q]) &&
                      (x <= MyCoordsTable[devtype].x2p[q]))
                    {
                        if ((y >= MyCoordsTable[devtype].y1[q]) &&
                         (y <= MyCoordsTable[devtype].y2p[q]))
                        {
                            cid = q;
                        }
                    }
                }
                if (cid != 0)
                {
                    currentcid = cid;
                    // Maps the key to its macro slot, and each layer shifts the key's sc by
                    // layer2offset. With layer index 2, layer2offset 100 and sc 7 the slot is 207;
                    // layer index 0 uses sc unchanged.
                    currentsc = (CboLayer.SelectedIndex * MyCoordsTable[devtype].layer2offset) + MyCoordsTable[devtype].sc[currentcid];
                    groupBox1.Text = "Macro for: " + MyCoordsTable[devtype].buttonnames[currentcid] + ", Layer: " + CboLayer.Text;
                    LblInstruction.Text = MyCoordsTable[devtype].buttonnames[currentcid] + ", Layer: " + CboLayer.Text;
                    selectedkeys.Add(currentcid);

                    // RBNone is offered only when the slot's macro text contains "A0", compared
                    // without regard to case. Both option buttons are then unchecked, and RBQuad
                    // stays disabled because it needs a multi-key group.
                    if ((MyMacroTable[currentsc].macroj.ToUpper().Contains("A0")))
                    {
                        RBNone.Enabled = true;

                    }
                    else
                    {
                        RBNone.Enabled = false;

                    }
                    RBNone.Checked = false;
                    RBQuad.Checked = false;
                    RBQuad.Enabled = false;

                    //configuring gpio input
                    if ((selecteddevice != -1) && (cid != 0))
                    {
                        // These pin checks run only with a device open. A right-click opens the
                        // pin configuration menu and returns, and a left-click on a pin set as
                        // output is refused. Three cases are handled: Pid 1351 or 1354, the xblox
                        // pins when xbloxgpioflag is set, and Pid 1456.
                        if ((devices[selecteddevice].Pid == 1351) || (devices[selecteddevice].Pid == 1354))
                        {
                            if (e.Button == MouseButtons.Right)
                            {
                                // The asterisk marks the current setting. gpioconfig 0 means
                                // output; otherwise inputconfig 1 marks pull down and any other
                                // value marks pull up. Menu items 0, 1 and 2 are pull up, pull
                                // down and output in every branch.
                                if (gpioconfig[currentcid] == 0)
                                {
                                    contextMenuStrip1.Items[2].Text = "Configure as Output*";
                                    contextMenuStrip1.Items[0].Text = "Configure as Input Pull Up";
                                    contextMenuStrip1.Items[1].Text = "Configure as Input Pull Down";
                                }
                                else
                                {
                                    contextMenuStrip1.Items[2].Text = "Configure as Output";
                                    if (inputconfig[currentcid] == 1)
                                    {
                                        contextMenuStrip1.Items[0].Text = "Configure as Input Pull Up";
                                        contextMenuStrip1.Items[1].Text = "Configure as Input Pull Down*";
                                    }
                                    else
                                    {
                                        contextMenuStrip1.Items[0].Text = "Configure as Input Pull Up*";
                                        contextMenuStrip1.Items[1].Text = "Configure as Input Pull Down";
                                    }
                                }
                                // Returns before the key is drawn or its macro shown, although
                                // currentcid and currentsc already point at the right-clicked key
                                // when the menu opens.
                                contextMenuStrip1.Show(this, new Point(e.X + 16, e.Y + 79));
                                return;
                            }
                            else
                            {
                                // Only key indices below 11 are checked against gpioconfig; higher
                                // indices pass straight through to the normal selection.
                                if (currentcid < 11)
                                {
                                    if (gpioconfig[currentcid] == 0)
                                    {
                                        MessageBox.Show("Not an input, right click to configure", title, MessageBoxButtons.OK);
                                        System.Media.SystemSounds.Beep.Play();
                                        // After restoring the saved key, ShowIconsSingle redraws
                                        // lasttargetdrawncid, passed as both arguments. The method
                                        // then returns before ShowTarget or ShowMacro can run for
                                        // the refused key.
                                        keeplastkey();
                                        ShowIconsSingle(lasttargetdrawncid, lasttargetdrawncid);
                                        return;
                                    }
                                }
                            }
                        }
                        else if (xbloxgpioflag)
                        {
                            // xblox keys are looked up by index in xbloxcids. gpionumber is the
                            // position among the first four entries, and it indexes
                            // xbloxgpioconfig and xbloxinputconfig in place of the per-key
                            // gpioconfig.
                            if (Array.Exists(xbloxcids, element => element == currentcid))
                            {
                                int gpionumber = 0;
                                for (int i = 0; i < 4; i++)
                                {
                                    if (xbloxcids[i] == currentcid)
                                        gpionumber = i;
                                }

                                if (e.Button == MouseButtons.Right)
                                {
                                    // Same asterisk rule as above, read from the xblox arrays at
                                    // gpionumber.
                                    if (xbloxgpioconfig[gpionumber] == 0)
                                    {
                                        contextMenuStrip1.Items[2].Text = "Configure as Output*";
                                        contextMenuStrip1.Items[0].Text = "Configure as Input Pull Up";
                                        contextMenuStrip1.Items[1].Text = "Configure as Input Pull Down";
                                    }
                                    else
                                    {
                                        contextMenuStrip1.Items[2].Text = "Configure as Output";
                                        if (xbloxinputconfig[gpionumber] == 1)
                                        {
                                            contextMenuStrip1.Items[0].Text = "Configure as Input Pull Up";
                                            contextMenuStrip1.Items[1].Text = "Configure as Input Pull Down*";
                                        }
                                        else
                                        {
                                            contextMenuStrip1.Items[0].Text = "Configure as Input Pull Up*";
                                            contextMenuStrip1.Items[1].Text = "Configure as Input Pull Down";
                                        }
                                    }
                                    contextMenuStrip1.Show(this, new Point(e.X + 16, e.Y + 79));
                                    return;
                                }
                                else
                                {
                                    if (xbloxgpioconfig[gpionumber] == 0)
                                    {
                                        MessageBox.Show("Not an input, right click to configure", title, MessageBoxButtons.OK);
                                        System.Media.SystemSounds.Beep.Play();
                                        keeplastkey();
                                        ShowIconsSingle(lasttargetdrawncid, lasttargetdrawncid);
                                        return;
                                    }
                                }
                            }
                        }
                        else if (devices[selecteddevice].Pid == 1456)
                        {
                            // Right-click handling for Pid 1456 matches the first case, but a
                            // refused left-click covers only key indices below 6.
                            if (e.Button == MouseButtons.Right)
                            {
                                if (gpioconfig[currentcid] == 0)
                                {
                                    contextMenuStrip1.Items[2].Text = "Configure as Output*";
                                    contextMenuStrip1.Items[0].Text = "Configure as Input Pull Up";
                                    contextMenuStrip1.Items[1].Text = "Configure as Input Pull Down";
                                }
                                else
                                {
                                    contextMenuStrip1.Items[2].Text = "Configure as Output";
                                    if (inputconfig[currentcid] == 1)
                                    {
                                        contextMenuStrip1.Items[0].Text = "Configure as Input Pull Up";
                                        contextMenuStrip1.Items[1].Text = "Configure as Input Pull Down*";
                                    }
                                    else
                                    {
                                        contextMenuStrip1.Items[0].Text = "Configure as Input Pull Up*";
                                        contextMenuStrip1.Items[1].Text = "Configure as Input Pull Down";
                                    }
                                }
                                contextMenuStrip1.Show(this, new Point(e.X + 16, e.Y + 79));
                                return;
                            }
                            else
                            {
                                if (currentcid < 6)
                                {
                                    if (gpioconfig[currentcid] == 0)
                                    {
                                        MessageBox.Show("Not an input, right click to configure", title, MessageBoxButtons.OK);
                                        System.Media.SystemSounds.Beep.Play();
                                        keeplastkey();
                                        ShowIconsSingle(lasttargetdrawncid, lasttargetdrawncid);
                                        return;
                                    }
                                }
                            }
                        }
                    }

                    // On the first selection there is no previous key, so the new key stands in
                    // for it and ShowIconsSingle gets two valid indices.
                    if (lastcurrentcid == -1)
                    { lastcurrentcid = currentcid; }
                    // Draws the key, marks it as target and loads its macro, in that order, all
                    // using the currentcid and currentsc just set.
                    ShowIconsSingle(currentcid, lastcurrentcid);
                    ShowTarget(cid);
                    ShowMacro();
                }
            }
            else if ((groupBox14.Visible))
            {
                // Ctrl or Shift held alone toggles the clicked key in the group instead of
                // replacing the selection. The == comparison means Ctrl+Shift together falls
                // through to a plain click.
                if ((Control.ModifierKeys == Keys.Control) || (Control.ModifierKeys == Keys.Shift))
                {
                    x = Convert.ToInt32(mouseDownLocation.X / MyCoordsTable[devtype].graphiczoom);
                    y = Convert.ToInt32(mouseDownLocation.Y / MyCoordsTable[devtype].graphiczoom);
                    cid = 0;
                    for (q = 0; q < MAX_CID; q++)
                    {
                        if ((x >= MyCoordsTable[devtype].x1[q]) &&
                          (x <= MyCoordsTable[devtype].x2p[q]))
                        {
                            if ((y >= MyCoordsTable[devtype].y1[q]) &&
                             (y <= MyCoordsTable[devtype].y2p[q]))
                            {
                                cid = q;
                            }
                        }
                    }
                    if (cid != 0)
                    {
                        currentcid = cid;
                        LblInstruction.Text = MyCoordsTable[devtype].buttonnames[currentcid];
                        // Searches selectedkeys for the clicked key; a hit means it is already in
                        // the group, so it is removed and redrawn with ShowIconsSingle.
                        int foundat = -1;
                        for (int i = 0; i < selectedkeys.Count; i++)
                        {
                            if (currentcid == selectedkeys[i])
                            {
                                foundat = i;
                            }
                        }
                        if (foundat == -1)
                        {
                            // The first key of a group is always accepted; later ones go through
                            // IsValidKey, which reads currentcid, so currentcid must be set before
                            // the call. A key that IsValidKey refuses is left out without any
                            // message.
                            if (selectedkeys.Count == 0)
                            {
                                selectedkeys.Add(currentcid);
                            }
                            else
                            {
                                if (IsValidKey())
                                {
                                    selectedkeys.Add(currentcid);
                                    ShowTarget(cid);
                                }
                            }
                        }
                        else
                        {
                            selectedkeys.RemoveAt(foundat);
                            ShowIconsSingle(currentcid, currentcid);
                        }
                    }
                    // RBQuad becomes available only for a two- or four-key group, and it is
                    // unchecked after every toggle, even when the click missed every key. The
                    // return skips the currentsc update, so the macro slot stays where it was.
                    if ((selectedkeys.Count == 2) || (selectedkeys.Count == 4))
                    {
                        RBQuad.Enabled = true;
                    }
                    else
                    {
                        RBQuad.Enabled = false;
                    }
                    RBQuad.Checked = false;
                    return;
                }
                // A plain click redraws each key of the old group, then empties the group and
                // selects only the clicked key. Its slot and RBNone are refreshed the same way as
                // in the macro panel.
                if (selectedkeys.Count > 0)
                {
                    for (int j = 0; j < selectedkeys.Count; j++)
                    {
                        ShowIconsSingle(selectedkeys[j], selectedkeys[j]);
                    }
                }
                selectedkeys.Clear();
                pictureBox1.Refresh();
                Application.DoEvents();
                x = Convert.ToInt32(mouseDownLocation.X / MyCoordsTable[devtype].graphiczoom);
                y = Convert.ToInt32(mouseDownLocation.Y / MyCoordsTable[devtype].graphiczoom);
                cid = 0;
                for (q = 0; q < MAX_CID; q++)
                {
                    if ((x >= MyCoordsTable[devtype].x1[q]) &&
                      (x <= MyCoordsTable[devtype].x2p[q]))
                    {
                        if ((y >= MyCoordsTable[devtype].y1[q]) &&
                         (y <= MyCoordsTable[devtype].y2p[q]))
                        {
                            cid = q;
                        }
                    }
                }
                if (cid != 0)
                {
                    currentcid = cid;
                    LblInstruction.Text = MyCoordsTable[devtype].buttonnames[currentcid];
                    currentsc = (CboLayer.SelectedIndex * MyCoordsTable[devtype].layer2offset) + MyCoordsTable[devtype].sc[currentcid];
                    selectedkeys.Add(currentcid);
                    if ((MyMacroTable[currentsc].macroj.ToUpper().Contains("A0")))
                    {
                        RBNone.Enabled = true;
                    }
                    else
                    {
                        RBNone.Enabled = false;
                    }
                    RBNone.Checked = false;
                    RBQuad.Checked = false;
                    RBQuad.Enabled = false;
                    ShowIconsSingle(currentcid, currentcid);
                    ShowTarget(cid);
                }
            }
            else if (groupBox13.Visible)
            {
                // This hit-test uses x2 and y2, the drawn rectangle, where the other branches use
                // x2p and y2p.
                pictureBox1.Refresh();
                Application.DoEvents();
                int xx = Convert.ToInt32(mouseDownLocation.X / MyCoordsTable[devtype].graphiczoom);
                int yy = Convert.ToInt32(mouseDownLocation.Y / MyCoordsTable[devtype].graphiczoom);
                int cidd = 0;
                for (int q1 = 0; q1 < MAX_CID; q1++)
                {
                    if ((xx >= MyCoordsTable[devtype].x1[q1]) &&
                      (xx <= MyCoordsTable[devtype].x2[q1]))
                    {
                        if ((yy >= MyCoordsTable[devtype].y1[q1]) &&
                         (yy <= MyCoordsTable[devtype].y2[q1]))
                        {
                            cidd = q1;
                        }
                    }
                }
                if (cidd != 0)
                {
                    // ymid is the rectangle's vertical midpoint by integer division. With y1 40
                    // and y2 90 it is 25 + 40 = 65, so yy below 65 picks the top bank (bank1) and
                    // the rest the bottom bank (bank2).
                    int ymid = (((MyCoordsTable[devtype].y2[cidd] - MyCoordsTable[devtype].y1[cidd]) / 2) + MyCoordsTable[devtype].y1[cidd]);

                    // The on/off path runs on tables without RGB backlights, or on RGB tables when
                    // legacybluered is set; the else branch handles full RGB.
                    if ((MyCoordsTable[devtype].blavailablergb == false) || (legacybluered == true))
                    {
                        if (yy < ymid) //top
                        {
                            // sc gives the macro slot that holds the bank state, and bank1 gives
                            // the device's light index. A -1 in either means there is no such
                            // light, and the click changes nothing.
                            int scidd = MyCoordsTable[devtype].sc[cidd];
                            int blidd = MyCoordsTable[devtype].bank1[cidd];
                            int newstate = 1;
                            if ((scidd != -1) && (blidd != -1))
                            {
                                // Toggles the bank: a stored state of 1 becomes 0 and any other
                                // value becomes 1.
                                if (MyMacroTable[scidd].bank1 == 1)
                                {
                                    newstate = 0;
                                }
                                else
                                {
                                    newstate = 1;
                                }

                                if (selecteddevice != -1)
                                {
                                    int retVal;
                                    // The buffer is zeroed up to WriteLength so no bytes from an
                                    // earlier report are sent again. Byte 0 stays 0, byte 1 holds
                                    // 181, byte 2 the light index and byte 3 the new state.
                                    for (int k1 = 0; k1 < devices[selecteddevice].WriteLength; k1++)
                                    { wData[k1] = 0; }
                                    wData[1] = 181;
                                    wData[2] = (byte)blidd;
                                    wData[3] = (byte)newstate;
                                    retVal = 404;
                                    // WriteData is called again for as long as it returns 404,
                                    // with no limit on attempts; any other return value ends the
                                    // loop.
                                    while (retVal == 404)
                                    {
                                        retVal = devices[selecteddevice].WriteData(wData);
                                    }
                                }
                                // The table is updated whether or not a device is open, so the
                                // change is kept without hardware. On an RGB table in legacy mode,
                                // the top bank also gets the fixed colour 0, 0, 255.
                                if (MyCoordsTable[devtype].blavailablergb == false)
                                {
                                    MyMacroTable[scidd].bank1 = newstate;
                                    ShowBacklights();
                                }
                                else
                                {
                                    MyMacroTable[scidd].bank1 = newstate;
                                    MyMacroTable[scidd].bank1r = 0;
                                    MyMacroTable[scidd].bank1g = 0;
                                    MyMacroTable[scidd].bank1b = 255;
                                    ShowBacklightsRGB();
                                }
                                // Raises both change flags and, when a file is loaded, appends an
                                // asterisk to the window title after the file name.
                                blchanges = true;
                                blchangesfile = true;
                                if (selectedfile != "")
                                {
                                    this.Text = this.title + " - " + Path.GetFileName(selectedfile) + "*";
                                }
                            }
                        }
                        else
                        {
                            // Same as the top half but for bank2, whose fixed RGB colour in legacy
                            // mode is 255, 0, 0.
                            int scidd = MyCoordsTable[devtype].sc[cidd];
                            int blidd = MyCoordsTable[devtype].bank2[cidd];
                            int newstate = 1;
                            if ((scidd != -1) && (blidd != -1))
                            {
                                if (MyMacroTable[scidd].bank2 == 1)
                                {
                                    newstate = 0;
                                }
                                else
                                {
                                    newstate = 1;
                                }
                                if (selecteddevice != -1)
                                {
                                    int retVal;
                                    for (int k1 = 0; k1 < devices[selecteddevice].WriteLength; k1++)
                                    { wData[k1] = 0; }
                                    wData[1] = 181;
                                    wData[2] = (byte)blidd;
                                    wData[3] = (byte)newstate;
                                    retVal = 404;
                                    while (retVal == 404)
                                    {
                                        retVal = devices[selecteddevice].WriteData(wData);
                                    }
                                }
                                if (MyCoordsTable[devtype].blavailablergb == false)
                                {
                                    MyMacroTable[scidd].bank2 = newstate;
                                    ShowBacklights();
                                }
                                else
                                {
                                    MyMacroTable[scidd].bank2 = newstate;
                                    MyMacroTable[scidd].bank2r = 255;
                                    MyMacroTable[scidd].bank2g = 0;
                                    MyMacroTable[scidd].bank2b = 0;
                                    ShowBacklightsRGB();
                                }
                                blchanges = true;
                                blchangesfile = true;
                                if (selectedfile != "")
                                {
                                    this.Text = this.title + " - " + Path.GetFileName(selectedfile) + "*";
                                }
                            }
                        }
                    }
                    else
                    {
                        if ((MyCoordsTable[devtype].blavailablergb == true) && (legacybluered == false))
                        {
                            if (yy < ymid) //top
                            {
                                // bank1rgb supplies the light index for the RGB report. Nothing
                                // happens unless the slot exists (scidd not -1). A missing light
                                // (-1) still updates lastscRGB but skips the device write and the
                                // table.
                                int scidd = MyCoordsTable[devtype].sc[cidd];
                                int blidd = MyCoordsTable[devtype].bank1rgb[cidd];
                                int r, g, b;
                                r = 0; g = 0; b = 0;

                                if (scidd != -1)
                                {
                                    //set to current rgb values
                                    lastscRGB = -1;

                                    // A bank that is currently black takes the colour from the
                                    // R/G/B boxes; any other colour is cleared to black, so each
                                    // click toggles. Boxes that don't hold 0 to 255 leave the bank
                                    // as it is.
                                    if ((MyMacroTable[scidd].bank1r == 0) && (MyMacroTable[scidd].bank1g == 0) && (MyMacroTable[scidd].bank1b == 0))
                                    {
                                        byte rb, gb, bb;
                                        // byte.TryParse accepts only whole numbers from 0 to 255,
                                        // so a box holding "256" or "-1" shows the message and
                                        // returns before anything is written.
                                        if (!byte.TryParse(txtR.Text, out rb) || !byte.TryParse(txtG.Text, out gb) || !byte.TryParse(txtB.Text, out bb))
                                        {
                                            MessageBox.Show("Invalid Entry-R, G and B must be 0 to 255", title, MessageBoxButtons.OK);
                                            return;
                                        }
                                        r = rb;
                                        g = gb;
                                        b = bb;
                                        // lastscRGB holds the slot only when a colour was applied;
                                        // it stays -1 when the click cleared the bank.
                                        lastscRGB = scidd;
                                    }

                                    if (blidd != -1)
                                    {
                                        if (selecteddevice != -1)
                                        {
                                            int retVal;
                                            for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                                            { wData[j] = 0; }
                                            // The RGB report puts 165 in byte 1, the light index
                                            // in byte 2, the bank number in byte 3 (0 top, 1
                                            // bottom), red, green and blue in bytes 4 to 6, and 0
                                            // in byte 7.
                                            wData[1] = 165;
                                            wData[2] = (byte)blidd;
                                            wData[3] = 0;
                                            wData[4] = (byte)r;
                                            wData[5] = (byte)g;
                                            wData[6] = (byte)b;
                                            wData[7] = 0;
                                            retVal = 404;
                                            while (retVal == 404)
                                            {
                                                retVal = devices[selecteddevice].WriteData(wData);
                                            }
                                        }
                                        // The stored values are the ones just sent, so a cleared
                                        // bank is kept as 0, 0, 0 and the next click on it takes
                                        // the colour from the boxes again.
                                        MyMacroTable[scidd].bank1r = r;
                                        MyMacroTable[scidd].bank1g = g;
                                        MyMacroTable[scidd].bank1b = b;

                                        ShowBacklightsRGB();
                                        blchanges = true;
                                        blchangesfile = true;
                                        if (selectedfile != "")
                                        {
                                            this.Text = this.title + " - " + Path.GetFileName(selectedfile) + "*";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                int scidd = MyCoordsTable[devtype].sc[cidd];
                                int blidd = MyCoordsTable[devtype].bank2rgb[cidd];
                                int r, g, b;
                                r = 0; g = 0; b = 0;

                                if (scidd != -1)
                                {
                                    //set to current rgb values
                                    lastscRGB = -1;

                                    if ((MyMacroTable[scidd].bank2r == 0) && (MyMacroTable[scidd].bank2g == 0) && (MyMacroTable[scidd].bank2b == 0))
                                    {
                                        byte rb, gb, bb;
                                        if (!byte.TryParse(txtR.Text, out rb) || !byte.TryParse(txtG.Text, out gb) || !byte.TryParse(txtB.Text, out bb))
                                        {
                                            MessageBox.Show("Invalid Entry-R, G and B must be 0 to 255", title, MessageBoxButtons.OK);
                                            return;
                                        }
                                        r = rb;
                                        g = gb;
                                        b = bb;
                                        // The bottom bank is recorded as the slot plus 512; the
                                        // top bank is recorded as the slot itself.
                                        lastscRGB = scidd + 512;
                                    }
                                    if (blidd != -1)
                                    {
                                        if (selecteddevice != -1)
                                        {
                                            int retVal;
                                            for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                                            { wData[j] = 0; }
                                            wData[1] = 165;
                                            wData[2] = (byte)blidd;
                                            // Byte 3 is 1 here for the bottom bank; otherwise this
                                            // is the same report as for the top bank.
                                            wData[3] = 1;
                                            wData[4] = (byte)r;
                                            wData[5] = (byte)g;
                                            wData[6] = (byte)b;
                                            wData[7] = 0;
                                            retVal = 404;
                                            while (retVal == 404)
                                            {
                                                retVal = devices[selecteddevice].WriteData(wData);
                                            }
                                        }
                                        MyMacroTable[scidd].bank2r = r;
                                        MyMacroTable[scidd].bank2g = g;
                                        MyMacroTable[scidd].bank2b = b;
                                        ShowBacklightsRGB();
                                        blchanges = true;
                                        blchangesfile = true;
                                        if (selectedfile != "")
                                        {
                                            this.Text = this.title + " - " + Path.GetFileName(selectedfile) + "*";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills the LCD editor from macro slot currentsc, so it must run after a click has set
        /// that slot. It does nothing on devices without an LCD.
        /// </summary>
        private void ShowLCDText()
        {
            if (!LCDavailable) { return; }
            // dontchange is held true while the boxes and buttons below are set, and it is cleared
            // only at the end.
            dontchange = true;
            if (rdLCDPress.Checked)
            {
                // rdLCDPress chooses between the press and release pair of lines; spaces are shown
                // as •.
                txtLine1.Text = MyMacroTable[currentsc].LCDline1press.Replace(" ", "•");
                txtLine2.Text = MyMacroTable[currentsc].LCDline2press.Replace(" ", "•");
            }
            else
            {
                txtLine1.Text = MyMacroTable[currentsc].LCDline1release.Replace(" ", "•");
                txtLine2.Text = MyMacroTable[currentsc].LCDline2release.Replace(" ", "•");
            }
            // Codes 0 to 4 each check one radio button; any other value leaves the buttons as they
            // were.
            switch (MyMacroTable[currentsc].LCDSpecialFunction)
            {
                case 0: rdLCDNone.Checked = true; break;
                case 1: rdLCDSaveToBuffer.Checked = true; break;
                case 2: rdLCDSendBuffer.Checked = true; break;
                case 3: rdLCDBackspace.Checked = true; break;
                case 4: rdLCDClearBuffer.Checked = true; break;
            }
            dontchange = false;
        }
        /// <summary>
        /// Decides from layout alone whether currentcid may join the group in selectedkeys, using
        /// each key's top-left corner x1, y1 and distances of 100 table units. Returns false
        /// without a device type, when the group already holds four keys, or when the key's hit
        /// rectangle (x2p, y2p) differs from its drawn one (x2, y2).
        /// </summary>
        private bool IsValidKey()
        {
            if (devtype == -1) { return false; }
            bool retValue = true;
            if (selectedkeys.Count >= 4)
            {
                retValue = false;
                return retValue;
            }
            if ((MyCoordsTable[devtype].x2p[currentcid] != MyCoordsTable[devtype].x2[currentcid]) ||
                (MyCoordsTable[devtype].y2p[currentcid] != MyCoordsTable[devtype].y2[currentcid]))
            {
                retValue = false;
                return retValue;
            }
            int xd, yd;
            xd = 0; yd = 0;
            // A second key must share y1 with the first and lie within 100 in x, or share x1 and
            // lie within 100 in y. With the first key at (200, 300), a key at (300, 300) gives xd
            // 100 in the same row and is accepted; (300, 400) shares neither and is refused.
            if (selectedkeys.Count == 1)
            {
                xd = Math.Abs(MyCoordsTable[devtype].x1[currentcid] - MyCoordsTable[devtype].x1[selectedkeys[0]]);
                yd = Math.Abs(MyCoordsTable[devtype].y1[currentcid] - MyCoordsTable[devtype].y1[selectedkeys[0]]);
                if (((MyCoordsTable[devtype].y1[currentcid] == MyCoordsTable[devtype].y1[selectedkeys[0]]) && (xd <= 100)) ||
                    ((MyCoordsTable[devtype].x1[currentcid] == MyCoordsTable[devtype].x1[selectedkeys[0]]) && (yd <= 100)))
                {
                }
                else
                {
                    retValue = false;
                    return retValue;
                }
            }
            else if (selectedkeys.Count == 2)
            {      //key #3 is positioned normally, not offset
                // A third key may not line up with both chosen keys in one column or one row, so
                // three keys in a straight line are refused.
                if ((MyCoordsTable[devtype].x1[currentcid] == MyCoordsTable[devtype].x1[selectedkeys[0]]) && (MyCoordsTable[devtype].x1[currentcid] == MyCoordsTable[devtype].x1[selectedkeys[1]]))
                {
                    retValue = false;
                    return retValue;
                }
                if ((MyCoordsTable[devtype].y1[currentcid] == MyCoordsTable[devtype].y1[selectedkeys[0]]) && (MyCoordsTable[devtype].y1[currentcid] == MyCoordsTable[devtype].y1[selectedkeys[1]]))
                {
                    retValue = false;
                    return retValue;
                }
                int first, second;
                first = 0; second = 1;
                // When the first two keys share x1 they form a vertical pair, and first is the
                // upper one. The third key must share y1 with either key and sit exactly 100 in x
                // from the upper one. A pair at (200, 100) and (200, 200) accepts (300, 200),
                // since y1 matches the lower key and xd is 100.
                if (MyCoordsTable[devtype].x1[selectedkeys[1]] == MyCoordsTable[devtype].x1[selectedkeys[0]])
                {
                    if (MyCoordsTable[devtype].y1[selectedkeys[1]] < MyCoordsTable[devtype].y1[selectedkeys[0]])
                    {
                        first = 1; second = 0;
                    }

                    xd = Math.Abs(MyCoordsTable[devtype].x1[currentcid] - MyCoordsTable[devtype].x1[selectedkeys[first]]);
                    yd = Math.Abs(MyCoordsTable[devtype].y1[currentcid] - MyCoordsTable[devtype].y1[selectedkeys[first]]);
                    if (((MyCoordsTable[devtype].y1[currentcid] == MyCoordsTable[devtype].y1[selectedkeys[first]]) && (xd == 100)) ||
                        ((MyCoordsTable[devtype].y1[currentcid] == MyCoordsTable[devtype].y1[selectedkeys[second]]) && (xd == 100)))
                    {
                    }
                    else
                    {
                        retValue = false;
                        return retValue;
                    }
                }
                else if (MyCoordsTable[devtype].y1[selectedkeys[1]] == MyCoordsTable[devtype].y1[selectedkeys[0]])
                {
                    // Mirror case for a horizontal pair: first is the leftmost key. The third key
                    // must share x1 with either key and be exactly 100 in y from the leftmost one.
                    if (MyCoordsTable[devtype].x1[selectedkeys[1]] < MyCoordsTable[devtype].x1[selectedkeys[0]])
                    {
                        first = 1; second = 0;
                    }

                    xd = Math.Abs(MyCoordsTable[devtype].x1[currentcid] - MyCoordsTable[devtype].x1[selectedkeys[first]]);
                    yd = Math.Abs(MyCoordsTable[devtype].y1[currentcid] - MyCoordsTable[devtype].y1[selectedkeys[first]]);
                    if (((MyCoordsTable[devtype].x1[currentcid] == MyCoordsTable[devtype].x1[selectedkeys[first]]) && (yd == 100)) ||
                        ((MyCoordsTable[devtype].x1[currentcid] == MyCoordsTable[devtype].x1[selectedkeys[second]]) && (yd == 100)))
                    {
                    }
                    else
                    {
                        retValue = false;
                        return retValue;
                    }
                }
            }
            else if (selectedkeys.Count == 3)
            {      //fourth key #4 is always offset
                // For a fourth key, smallestx and smallesty give the group's top-left corner;
                // 100000 is only the starting value for the minimum search.
                int smallesty, smallestx;
                smallesty = 100000; smallestx = 100000;
                for (int i = 0; i < selectedkeys.Count; i++)
                {
                    if (MyCoordsTable[devtype].y1[selectedkeys[i]] < smallesty)
                        smallesty = MyCoordsTable[devtype].y1[selectedkeys[i]];
                    if (MyCoordsTable[devtype].x1[selectedkeys[i]] < smallestx)
                        smallestx = MyCoordsTable[devtype].x1[selectedkeys[i]];
                }
                // If a chosen key sits at that corner, the new key must be 100 right of it, 100
                // below it, or both. With the corner key at (100, 100) and keys at (100, 200) and
                // (200, 100) already chosen, (200, 200) gives offsets of 100 and 100 and completes
                // the square. If no chosen key sits at the corner, the new key must itself be at
                // the corner.
                int foundat = -1;
                for (int i = 0; i < selectedkeys.Count; i++)
                {
                    if ((MyCoordsTable[devtype].y1[selectedkeys[i]] == smallesty) && (MyCoordsTable[devtype].x1[selectedkeys[i]] == smallestx))
                    { foundat = selectedkeys[i]; break; }
                }
                if (foundat == -1)
                {
                    if ((MyCoordsTable[devtype].y1[currentcid] != smallesty) || (MyCoordsTable[devtype].x1[currentcid] != smallestx))
                    { retValue = false; return retValue; }
                }
                else
                {
                    int xcurrent, ycurrent;
                    xcurrent = MyCoordsTable[devtype].x1[currentcid] - MyCoordsTable[devtype].x1[foundat];
                    ycurrent = MyCoordsTable[devtype].y1[currentcid] - MyCoordsTable[devtype].y1[foundat];
                    if ((xcurrent == 0) && (ycurrent == 100)) { }
                    else if ((xcurrent == 100) && (ycurrent == 0)) { }
                    else if ((xcurrent == 100) && (ycurrent == 100)) { }
                    else { retValue = false; return retValue; }
                }
            }
            return retValue;
        }
        /// <summary>
        /// Finds the key under the pointer with the same hit-test as a click and keeps the
        /// picture's tooltip in step with it.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (devtype == -1)
            {
                return;
            }
            mouseDownLocation2 = new Point(e.X, e.Y);
            int x = Convert.ToInt32(mouseDownLocation2.X / MyCoordsTable[devtype].graphiczoom);
            int y = Convert.ToInt32(mouseDownLocation2.Y / MyCoordsTable[devtype].graphiczoom);
            int cid = 0;
            for (int q = 0; q < MAX_CID; q++)
            {
                if ((x >= MyCoordsTable[devtype].x1[q]) &&
                    (x <= MyCoordsTable[devtype].x2p[q]))
                {
                    if ((y >= MyCoordsTable[devtype].y1[q]) &&
                        (y <= MyCoordsTable[devtype].y2p[q]))
                    {
                        cid = q;
                    }
                }
            }
            // The tooltip text is set only when the pointer enters a different key, and removed
            // when it is over no key. lastcid remembers the last key, so moves within one key
            // change nothing.
            if ((cid != 0) && (cid != lastcid))
            {
                toolTip2.SetToolTip(pictureBox1, MyCoordsTable[devtype].buttonnames[cid]);
            }
            if (cid == 0)
            {
                toolTip2.SetToolTip(pictureBox1, null);
            }
            lastcid = cid;
        }
        private void beep()
        {
            System.Media.SystemSounds.Beep.Play();
        }
   }
}
