/*
 * Draws status icons over the device layout picture, saves the macro tables to a text file, checks
 * macros for errors before a save, sends one backlighting report, and lays out the window on
 * resize. ShowIcons copies the image that ShowImage leaves in pictureBox1, marks each key on the
 * selected layer from its MyMacroTable slot, then swaps the copy in as the new picture. SaveFile
 * writes layer, backlighting and MIDI sections from the same tables that ShowIcons reads. The Save
 * As handler runs IntegrityCheck first, and the save goes ahead only when that check returns
 * false. Form1_Resize stores a zoom factor in MyCoordsTable from the resized picture box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using PIEHid32Net;
using System.Security;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Redraws the keyboard picture with per-key markers for the layer picked in CboLayer and
        /// updates the status strip text to match.
        /// </summary>
        public void ShowIcons()
        {
            // Every later step indexes MyCoordsTable with devtype, so nothing is drawn while it is
            // -1.
            if (devtype == -1)
            {
                return;
            }
            ShowImage();
            // The drawing below works on whatever image ShowImage left in pictureBox1; when that
            // is null there is nothing to copy, and the status text stays as it was.
            if (pictureBox1.Image == null)
                return;
            // All drawing goes onto this copy, which replaces the displayed picture only at the
            // end, so a partial redraw is never shown.
            Bitmap btmp = new Bitmap(pictureBox1.Image);
            Graphics gfxImage = Graphics.FromImage(btmp);
            // mismatch starts from UnwrittenMacros(), and the loop can only raise it to true,
            // never clear it.
            mismatch = UnwrittenMacros();
            int sel = CboLayer.SelectedIndex;
            // Key numbers run from 1 up to MAX_CID - 1, so entry 0 of the per-key coordinate
            // arrays is never drawn.
            for (int i = 1; i < MAX_CID; i++)
            {
                // Slot in MyMacroTable for key i on the selected layer: layer index times
                // layer2offset plus the scan code. For example, with layer2offset 80 and sc[i] 12,
                // layer 1 gives slot 92. A key with an sc entry of -1 is skipped on every layer.
                int index = (sel * MyCoordsTable[devtype].layer2offset) + MyCoordsTable[devtype].sc[i];
                if (MyCoordsTable[devtype].sc[i] != -1)
                {
                    bool Secondary = false;
                    int anchorindex = -1;
                    string uppermacro = MyMacroTable[index].macroj.ToUpper();
                    // A key counts as Secondary only when the marker begins at a fixed offset.
                    // Offsets 6 or 9 apply after a normal header, and offsets 12 or 15 apply when
                    // the macro starts with "FF". These match the 6- and 12-character headers that
                    // IntegrityCheck reads.
                    int linkindex = uppermacro.IndexOf("FC 04 A0");
                    if (linkindex != -1)
                    {
                        if (uppermacro.Substring(0, 2) != "FF")
                        {
                            if (linkindex == 6)
                            {
                                Secondary = true;
                            }
                            else if (linkindex == 9)
                            {
                                Secondary = true;
                            }
                        }
                        else
                        {
                            if (linkindex == 12)
                            {
                                Secondary = true;
                            }
                            else if (linkindex == 15)
                            {
                                Secondary = true;
                            }
                        }
                    }
                    else
                    {
                        // The second marker is searched only when the first is absent, and the
                        // same offset rules apply to it.
                        linkindex = uppermacro.IndexOf("FC 06 A0");
                        if (linkindex != -1)
                        {
                            if (uppermacro.Substring(0, 2) != "FF")
                            {
                                if (linkindex == 6)
                                {
                                    Secondary = true;
                                }
                                else if (linkindex == 9)
                                {
                                    Secondary = true;
                                }
                            }
                            else
                            {
                                if (linkindex == 12)
                                {
                                    Secondary = true;
                                }
                                else if (linkindex == 15)
                                {
                                    Secondary = true;
                                }
                            }
                        }
                    }
                    if (Secondary)
                    {
                        // Two hex characters give one byte, so anchorindex lies in 0..255 before the layer
                        // offset is added. The cap picture is drawn only on the key whose own slot
                        // matches anchorindex.
                        anchorindex = HexToBin(uppermacro.Substring(linkindex + 12, 2));
                        // This reads CboLayer.SelectedIndex again, which is the same value as sel.
                        // For example, an anchor byte "0C" (12) on layer 1 with layer2offset 80
                        // gives 92, so only the key whose own slot is 92 gets the cap picture.
                        anchorindex = (CboLayer.SelectedIndex * MyCoordsTable[devtype].layer2offset) + anchorindex;
                        if (index == anchorindex)
                        {
                            Image keyimage = null;
                            // The cap shape comes from which outer corners differ from the x2p/y2p
                            // corners. Both differing selects the quad picture, only x the wide
                            // one, and only y the tall one. When both match, keyimage stays null
                            // and no cap is drawn. A keycap value of 2 swaps in the Nev variant of
                            // each.
                            if ((MyCoordsTable[devtype].x2[i] != MyCoordsTable[devtype].x2p[i]) && (MyCoordsTable[devtype].y2[i] != MyCoordsTable[devtype].y2p[i]))
                            {
                                keyimage = pictureBoxQuad.Image;
                                if (MyCoordsTable[devtype].keycap == 2)
                                {
                                    keyimage = pbQuadNev.Image;
                                }
                            }
                            else if ((MyCoordsTable[devtype].x2[i] != MyCoordsTable[devtype].x2p[i]) && (MyCoordsTable[devtype].y2[i] == MyCoordsTable[devtype].y2p[i]))
                            {
                                keyimage = pictureBoxWide.Image;
                                if (MyCoordsTable[devtype].keycap == 2)
                                {
                                    keyimage = pbWideNev.Image;
                                }
                            }
                            else if ((MyCoordsTable[devtype].x2[i] == MyCoordsTable[devtype].x2p[i]) && (MyCoordsTable[devtype].y2[i] != MyCoordsTable[devtype].y2p[i]))
                            {
                                keyimage = pictureBoxTall.Image;
                                if (MyCoordsTable[devtype].keycap == 2)
                                {
                                    keyimage = pbTallNev.Image;
                                }
                            }

                            if (keyimage != null)
                            {
                                int x1 = MyCoordsTable[devtype].x1[i];
                                int y1 = MyCoordsTable[devtype].y1[i];
                                int x2 = MyCoordsTable[devtype].x2p[i];
                                int y2 = MyCoordsTable[devtype].y2p[i];
                                // The cap is stretched over the full key, from (x1,y1) to
                                // (x2p,y2p). For example, x1 100 and x2p 180 give a width of 80.
                                gfxImage.DrawImage(keyimage, x1, y1, x2 - x1, y2 - y1);
                            }
                        }
                    }

                    // This is an exact match after upper-casing, with no trimming. It paints the
                    // key black before any marker icons, so those icons land on top of the fill.
                    if (MyMacroTable[index].macroj.ToUpper() == "04 00 FC 02 AA 02")
                    {
                        int x1 = MyCoordsTable[devtype].x1[i];
                        int y1 = MyCoordsTable[devtype].y1[i];
                        int x2 = MyCoordsTable[devtype].x2p[i];
                        int y2 = MyCoordsTable[devtype].y2p[i];
                        SolidBrush b1 = new SolidBrush(Color.Black);
                        gfxImage.FillRectangle(b1, x1, y1, x2 - x1, y2 - y1);
                        b1.Dispose();
                    }

                    // direction highlight
                    bool unwritten = true;
                    // A key is treated as unwritten when its written string is empty or starts
                    // with "00 00".
                    if (MyMacroTable[index].written != "" && MyMacroTable[index].written.Substring(0, 5) != "00 00")
                    {
                        unwritten = false;
                    }

                    Boolean nomacro = true;
                    {
                        // "nomacro" stays true only when the macro, with its A0 parts removed, is
                        // empty or just "FB". In that case the key counts as having no macro of
                        // its own on this layer.
                        string temp = RemoveA0Macro(MyMacroTable[index].macroj, index);
                        if (temp != "" && temp != "FB")
                        {
                            nomacro = false;
                        }
                    }

                    // Physical, down and has direction
                    if (unwritten && nomacro != false)
                    {
                        {
                            if (nomacro)
                            {
                                // Overrides layer 1 and 2
                                int tempindex = (MyCoordsTable[devtype].layer2offset) + MyCoordsTable[devtype].sc[i];
                                // The other layer's slot is checked here. Layer 0 looks at layer
                                // 1's slot, layer 1 looks at layer 0's slot, and any other layer
                                // also looks at layer 1's. With layer2offset 80 and sc[i] 12,
                                // selecting layer 0 gives 92 and selecting layer 1 gives 12.
                                if (CboLayer.SelectedIndex == 1)
                                    tempindex = (0) + MyCoordsTable[devtype].sc[i];
                                if (tempindex != -1)
                                {
                                    // The gray check marks a key that has nothing of its own but
                                    // does have a macro on the other layer. It is not drawn for
                                    // the key currently selected as currentcid.
                                    if ((RemoveA0Macro(MyMacroTable[tempindex].macroj, tempindex) != "") && (RemoveA0Macro(MyMacroTable[tempindex].macroj.Substring(0, 5), tempindex) != "00 00") && (currentcid != i))
                                    {
                                        Image keyimage = pictureBoxGrayCheck.Image;

                                        int x1 = Convert.ToInt32(MyCoordsTable[devtype].x1[i]);
                                        int y1 = Convert.ToInt32(MyCoordsTable[devtype].y1[i]);
                                        int x2 = Convert.ToInt32(MyCoordsTable[devtype].x2[i]);
                                        int y2 = Convert.ToInt32(MyCoordsTable[devtype].y2[i]);
                                        int x2p = Convert.ToInt32(MyCoordsTable[devtype].x2p[i]);
                                        int y2p = Convert.ToInt32(MyCoordsTable[devtype].y2p[i]);
                                        // The icon is pushed a quarter of the way into a key whose
                                        // outer corner differs from x2p/y2p. For example, x1 100
                                        // and x2p 180 give xn 120. It is sized by x2-x1 and y2-y1,
                                        // not by the x2p corner.
                                        int offsetnotches = 4;
                                        int xn = x1;
                                        int yn = y1;
                                        if (x2 != x2p)
                                            xn = x1 + ((x2p - x1) / offsetnotches);
                                        if (y2 != y2p)
                                            yn = y1 + ((y2p - y1) / offsetnotches);

                                        // On a Secondary key, only the key whose slot equals
                                        // anchorindex gets an icon, matching the cap drawn above.
                                        if (!Secondary)
                                        {
                                            gfxImage.DrawImage(keyimage, xn, yn, x2 - x1, y2 - y1);
                                        }
                                        else if (anchorindex == index)
                                        {
                                            gfxImage.DrawImage(keyimage, xn, yn, x2 - x1, y2 - y1);
                                        }
                                    }
                                }
                            }
                            // Supress writting
                            if (!workingoffline)
                            {
                                // These assignments change MyMacroTable itself, so a redraw turns
                                // stored "00 00" strings into "". The comparison below then sees
                                // both as empty.
                                if (MyMacroTable[index].written == "00 00")
                                {
                                    MyMacroTable[index].written = "";
                                }
                                if (MyMacroTable[index].macroj == "00 00")
                                {
                                    MyMacroTable[index].macroj = "";
                                }
                                Image keyimage;
                                // The comparison ignores case and surrounding spaces. When the
                                // strings match and are not empty, a black marker is drawn. When
                                // they differ, a red marker is drawn and mismatch is set.
                                if (MyMacroTable[index].written.ToUpper().Trim() == MyMacroTable[index].macroj.ToUpper().Trim())
                                {
                                    if (MyMacroTable[index].macroj != "" && MyMacroTable[index].macroj != "00 00")
                                    {
                                        keyimage = pictureBoxBlackH.Image;
                                        int x1 = MyCoordsTable[devtype].x1[i];
                                        int y1 = MyCoordsTable[devtype].y1[i];
                                        int x2 = MyCoordsTable[devtype].x2p[i];
                                        float w = keyimage.Width;
                                        float h = keyimage.Height;
                                        // The marker is drawn 5 pixels inside the key's top-left
                                        // corner at twice the image's own size. Keys whose x2p is
                                        // not right of x1 get no marker.
                                        if (x2 - x1 > 0)
                                            gfxImage.DrawImage(keyimage, x1 + 5, y1 + 5, w * 2, h * 2);
                                    }
                                }
                                else
                                {
                                    keyimage = pictureBoxRedH.Image;
                                    mismatch = true;
                                    int x1 = MyCoordsTable[devtype].x1[i];
                                    int y1 = MyCoordsTable[devtype].y1[i];
                                    int x2 = MyCoordsTable[devtype].x2p[i];
                                    float w = keyimage.Width;
                                    float h = keyimage.Height;
                                    if (x2 - x1 > 0)
                                        gfxImage.DrawImage(keyimage, x1 + 5, y1 + 5, w * 2, h * 2);
                                }
                            }
                        }
                    }
                    else
                    {
                        // This branch covers keys that have a macro of their own on this layer, or
                        // that hold a non-zero written string.
                        if (!nomacro)
                        {
                            // The blue check uses the same quarter offset and Secondary anchor
                            // rule as the gray check above.
                            Image keyimage = pictureBoxBlueCheck.Image;
                            int x1 = Convert.ToInt32(MyCoordsTable[devtype].x1[i]);
                            int y1 = Convert.ToInt32(MyCoordsTable[devtype].y1[i]);
                            int x2 = Convert.ToInt32(MyCoordsTable[devtype].x2[i]);
                            int y2 = Convert.ToInt32(MyCoordsTable[devtype].y2[i]);
                            int x2p = Convert.ToInt32(MyCoordsTable[devtype].x2p[i]);
                            int y2p = Convert.ToInt32(MyCoordsTable[devtype].y2p[i]);
                            int offsetnotches = 4;
                            int xn = x1;
                            int yn = y1;
                            if (x2 != x2p)
                                xn = x1 + ((x2p - x1) / offsetnotches);
                            if (y2 != y2p)
                                yn = y1 + ((y2p - y1) / offsetnotches);

                            if (!Secondary)
                            {
                                gfxImage.DrawImage(keyimage, xn, yn, x2 - x1, y2 - y1);
                            }
                            else if (anchorindex == index)
                            {
                                gfxImage.DrawImage(keyimage, xn, yn, x2 - x1, y2 - y1);
                            }
                        }


                        // cap mismatch highlight
                        if (!workingoffline)
                        {
                            Image keyimage = pictureBoxBlackH.Image;  // black
                            // Unlike the other branch, this comparison does not trim, so a
                            // difference only in surrounding spaces still shows red. Two empty
                            // strings show black.
                            if (MyMacroTable[index].written.ToUpper() != MyMacroTable[index].macroj.ToUpper())
                            {
                                keyimage = pictureBoxRedH.Image;
                                mismatch = true;
                            }
                            int x1 = MyCoordsTable[devtype].x1[i];
                            int y1 = MyCoordsTable[devtype].y1[i];
                            int x2 = MyCoordsTable[devtype].x2p[i];
                            float w = keyimage.Width;
                            float h = keyimage.Height;
                            if (x2 - x1 > 0)
                                gfxImage.DrawImage(keyimage, x1 + 5, y1 + 5, w * 2, h * 2);
                        }
                    }
                }
            }

            // Change status
            if (mismatch == false)
                SetToolStrip("");
            else
                if (mismatch == true && selecteddevice != -1)
                SetToolStrip("Unwritten macros");
            // This assignment comes after SetToolStrip, so while working offline it is the last
            // status text set here.
            if (selecteddevice == -1 && devtype != -1)
                toolStripStatusLabel1.Text = "Working offline";

            // The Graphics is released first. The new bitmap is then assigned before the old one
            // is disposed, so pictureBox1 never holds a disposed image.
            gfxImage.Dispose();
            Image oldimage = pictureBox1.Image;
            pictureBox1.Image = btmp;
            oldimage.Dispose();
        }
        /// <summary>
        /// Writes the current device's tables as text. The output is a D line and a G line, an L1
        /// block, an L2 block when layers exist, optional Backlighting and MIDI blocks, and each
        /// block ends with "}".
        /// </summary>
        private void SaveFile(string thisfilename)
        {
            if (devtype == -1)
            {
                return;
            }
            Cursor = Cursors.WaitCursor;

            // selectedfile is updated before any check, so a save stopped by the checks below
            // still changes it.
            selectedfile = thisfilename;
            if (selectedfile == "")
                return;
            // File.CreateText truncates any existing file, so a blank description is checked
            // first and leaves the file as it was.
            if (MyCoordsTable[devtype].description == "")
            {
                Cursor = Cursors.Default;
                return;
            }
            // File.CreateText truncates an existing file or creates a new one, and this throws if
            // the path cannot be written.
            StreamWriter objWriter = File.CreateText(selectedfile);

            string quote = "\"";
            string description = "";
            if (devtype != -1)
                description = MyCoordsTable[devtype].description;
            else
            {
                objWriter.Close();
                return;
            }
            if (description == "")
            {
                objWriter.Close();
                return;
            }
            // The description goes between plain quotes with no escaping. For example, a
            // description Board becomes D"Board".
            string line = "D" + quote + description + quote;

            objWriter.WriteLine(line);
            objWriter.WriteLine("G {xx}");


            objWriter.WriteLine("L1 {");

            // A non-zero layer2offset means the device has two layers, written as separate L1 and
            // L2 blocks. Otherwise every slot goes into the L1 block alone.
            if (MyCoordsTable[devtype].layer2offset != 0)
            {
                for (int i = 1; i < MAX_CID; i++)
                {
                    // L1 entries are labeled with the sc[i] value as two hex digits. For example,
                    // sc[i] 12 gives a line of the form 0C {macro text from AddLCDMacro}.
                    int index = MyCoordsTable[devtype].sc[i];
                    if (index != -1)
                    {
                        string temp1 = AddLCDMacro(index);
                        // Slots whose text is empty or "00 00" are left out of the file.
                        if (temp1 != "00 00" && temp1 != "")
                        {
                            line = BinToHex((byte)index) + " {" + temp1 + "}";
                            objWriter.WriteLine(line);
                        }
                    }
                }
                objWriter.WriteLine("}");

                objWriter.WriteLine("L2 {");
                for (int i = 1; i < MAX_CID; i++)
                {
                    // L2 reads the slot at layer2offset + sc[i] but labels it with the base sc[i].
                    // With offset 80 and sc 12, slot 92 is written as "0C {...}", so both blocks
                    // use the same labels.
                    int index = (MyCoordsTable[devtype].layer2offset) + MyCoordsTable[devtype].sc[i];
                    int basesc = MyCoordsTable[devtype].sc[i];
                    if (basesc != -1)
                    {
                        string temp2 = AddLCDMacro(index);
                        if (temp2 != "00 00" && temp2 != "")
                        {
                            line = BinToHex((byte)basesc) + " {" + temp2 + "}";
                            objWriter.WriteLine(line);
                        }
                    }
                }
                objWriter.WriteLine("}");
            }
            else
            {
                // Single-layer devices write every slot from 0 to MAX_SC - 1 without going through
                // sc. Only empty text is skipped here, so "00 00" entries are written.
                for (int i = 0; i < MAX_SC; i++)
                {
                    string temp1 = AddLCDMacro(i);
                    if (temp1 != "")
                    {
                        line = BinToHex((byte)i) + " {" + temp1 + "}";
                        objWriter.WriteLine(line);                        
                    }
                }
                objWriter.WriteLine("}");
            }

            // The block is written only when CheckforBLInfo returns true. Single-colour devices
            // get intensity lines, and RGB devices get dim-factor lines.
            if (CheckforBLInfo())
            {
                objWriter.WriteLine("Backlighting {");
                if (MyCoordsTable[devtype].blavailable == true && MyCoordsTable[devtype].blavailablergb == false)
                {
                    line = "Bank1 Intensity=" + bank1intensity.ToString();
                    objWriter.WriteLine(line);
                    line = "Bank2 Intensity=" + bank2intensity.ToString();
                    objWriter.WriteLine(line);
                    for (int i = 0; i < MAX_SC; i++)
                    {
                        // A value of -1 marks a bank as unset for that slot, and no line is
                        // written for it.
                        if (MyMacroTable[i].bank1 != -1)
                        {
                            line = BinToHex((byte)i) + " B1=" + MyMacroTable[i].bank1.ToString();
                            objWriter.WriteLine(line);
                        }
                        if (MyMacroTable[i].bank2 != -1)
                        {
                            line = BinToHex((byte)i) + " B2=" + MyMacroTable[i].bank2.ToString();
                            objWriter.WriteLine(line);
                        }
                    }
                }
                else if (MyCoordsTable[devtype].blavailablergb == true)
                {
                    line = "Bank1 Dim Factor=" + bank1intensityrgb.ToString();
                    objWriter.WriteLine(line);
                    line = "Bank2 Dim Factor=" + bank2intensityrgb.ToString();
                    objWriter.WriteLine(line);
                    for (int i = 0; i < MAX_SC; i++)
                    {
                        // The RGB label is found through sctocid and then bank1rgb, for both the
                        // B1 and the B2 line. When sctocid gives -1, idx2 stays -1, and (byte)-1
                        // is 255, so the label is "FF".
                        int idx = MyCoordsTable[devtype].sctocid[i];
                        int idx2 = -1;
                        if (idx != -1)
                            idx2 = MyCoordsTable[devtype].bank1rgb[idx];
                        if (MyMacroTable[i].bank1r != -1)
                        {
                            line = BinToHex((byte)idx2) + " B1=" + MyMacroTable[i].bank1r.ToString() + ", " + MyMacroTable[i].bank1g.ToString() + ", " + MyMacroTable[i].bank1b.ToString();

                            objWriter.WriteLine(line);
                        }
                        if (MyMacroTable[i].bank2r != -1)
                        {
                            line = BinToHex((byte)idx2) + " B2=" + MyMacroTable[i].bank2r.ToString() + ", " + MyMacroTable[i].bank2g.ToString() + ", " + MyMacroTable[i].bank2b.ToString();

                            objWriter.WriteLine(line);
                        }
                    }
                }
                objWriter.WriteLine("}");
            }

            // MIDI
            if (MyMacroTableMIDI != null)
            {
                objWriter.WriteLine("MIDI {");
                for (int i = 0; i < 128; i++)
                {
                    string temp = MyMacroTableMIDI[i].macroj;
                    if (temp != "00 00" && temp != "")
                    {
                        line = BinToHex((byte)i) + " {" + temp + "}";
                        objWriter.WriteLine(line);
                    }
                }
                objWriter.WriteLine("}");
            }
            
            // Only after a full write are the change flags cleared and the file name added to the
            // window title.
            objWriter.Close();
            Cursor = Cursors.Default;
            changes = false;
            blchangesfile = false;
            string filenamestr2 = Path.GetFileName(selectedfile);
            this.Text = title + " - " + filenamestr2;
        }
        /// <summary>
        /// Returns two upper-case hex digits: 10 gives "0A" and 255 gives "FF".
        /// </summary>
        public static string BinToHex(byte value)
        {
            StringBuilder stringBuilder = new StringBuilder("");
            stringBuilder.Append(value.ToString("X2"));
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Parses base-16 text after trimming. A non-hex string throws FormatException. A value
        /// above 255 keeps only its low byte, so "1FF" gives 255 and "0C" gives 12.
        /// </summary>
        public static byte HexToBin(string value)
        {
            value = value.Trim();

            int intval = Convert.ToInt32(value, 16);
            return (byte)intval;
        }        
        /// <summary>
        /// A true result from IntegrityCheck cancels the save, as does cancelling the dialog;
        /// SaveFile then writes to the chosen path.
        /// </summary>
        private void saveasToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IntegrityCheck("save"))
                return;
            if (saveFileDialog1.ShowDialog() == DialogResult.Cancel)
                return;
            string filename = saveFileDialog1.FileName;
            SaveFile(filename);
        }
        /// <summary>
        /// Returns true when the caller should stop. It collects macros whose token count is off,
        /// macros that leave codes pressed, and LCD keys with an empty macro, then asks the user
        /// about the first list that is not empty.
        /// </summary>
        private Boolean IntegrityCheck(string action)
        {
            List<string> stickykeys = new List<string>();
            List<string> errorkeys = new List<string>();
            List<string> emptyLCD = new List<string>();

            for (int i = 0; i < MAX_SC; i++)
            {
                // Slots whose macrotype is -1 are skipped entirely, including the LCD check.
                if (MyMacroTable[i].macrotype != -1)
                {
                    bool[] stuckon = null;
                    // One flag is kept for each code from 0 to 254; a code is set when pressed and
                    // cleared when a 254 token releases it.
                    stuckon = new bool[255];

                    for (int k = 0; k < 255; k++)
                    {
                        stuckon[k] = false;
                    }

                    // The LCD check below reads the raw macroj, while the token count reads the
                    // text after RemoveA0Macro and RemoveFCMacros.
                    string macrotext = RemoveA0Macro(MyMacroTable[i].macroj, i);

                    // LCD logic - Return error if LCD code is scheduled to be added
                    if (LCDavailable)
                    {
                        if (MyMacroTable[i].LCDSpecialFunction == 1)
                        {
                            if (MyMacroTable[i].macroj == "")
                            {
                                string oneOrTwo = ", 1";

                                // Slots at or above layer2offset are reported with ", 2". With
                                // offset 80, slot 79 gives ", 1" and slot 80 gives ", 2".
                                if (i > MyCoordsTable[devtype].layer2offset - 1)
                                    oneOrTwo = ", 2";
                                int index = MyCoordsTable[devtype].sctocid[i];
                                if (index != -1)
                                {
                                    string settext = MyCoordsTable[devtype].buttonnames[index] + oneOrTwo;
                                    emptyLCD.Add(settext);
                                }
                            }
                        }
                    }

                    macrotext = RemoveFCMacros(macrotext);
                    macrotext = macrotext.Trim();

                    // A bare "XX XX" header is 5 characters long, so only longer text has a body
                    // to count.
                    if (macrotext.Length > 5)
                    {

                        int presscount = HexToBin(macrotext.Substring(0, 2));
                        int releasecount = HexToBin(macrotext.Substring(3, 2));
                        if (presscount + releasecount != 0)  // 00 00
                        {
                            int headerlength = 6;
                            // A first byte of 255 switches to a 12-character header whose next two
                            // bytes form a 16-bit press count. For example, "FF 01 02 03" gives
                            // presscount 258 and releasecount 3.
                            if (presscount == 255)
                            {
                                presscount = 256 * HexToBin(macrotext.Substring(3, 2)) + HexToBin(macrotext.Substring(6, 2));
                                releasecount = HexToBin(macrotext.Substring(9, 2));
                                headerlength = 12;
                            }
                            // The body is a run of two-digit tokens, each taking 3 characters
                            // including its separator.
                            macrotext = macrotext.Substring(headerlength, macrotext.Length - headerlength);
                            macrotext = macrotext.Trim();
                            int count1 = 0;
                            while (macrotext.Length > 0)
                            {
                                // For type 0, the token values count as follows. 253 counts 2 and
                                // skips one extra token. 254 counts 2 and clears the stuck flag of
                                // the code after it. 251 counts 1. Any other value counts 1 and
                                // marks that code as stuck.
                                if (MyMacroTable[i].macrotype == 0)
                                {
                                    int temp4 = HexToBin(macrotext.Substring(0, 2));
                                    if (temp4 == 253)
                                    {
                                        count1 = count1 + 2;
                                        if (macrotext.Length > 6)
                                            macrotext = macrotext.Substring(6, macrotext.Length - 6);
                                        else
                                        {
                                            macrotext = "";
                                            break;
                                        }
                                    }
                                    else if (temp4 == 254)
                                    {
                                        count1 = count1 + 2;
                                        int test5 = HexToBin(macrotext.Substring(3, 2));
                                        stuckon[test5] = false;
                                        if (macrotext.Length > 6)
                                            macrotext = macrotext.Substring(6, macrotext.Length - 6);
                                        else
                                        {
                                            macrotext = "";
                                            break;
                                        }
                                    }
                                    else if (temp4 == 251)
                                    {
                                        count1 = count1 + 1;
                                        if (macrotext.Length > 3)
                                            macrotext = macrotext.Substring(3, macrotext.Length - 3);
                                        else
                                        {
                                            macrotext = "";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        int temp5 = HexToBin(macrotext.Substring(0, 2));
                                        stuckon[temp5] = true;
                                        count1 = count1 + 1;
                                        if (macrotext.Length > 3)
                                            macrotext = macrotext.Substring(3, macrotext.Length - 3);
                                        else
                                        {
                                            macrotext = "";
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // For every other macro type, each token counts 1 and nothing
                                    // is tracked as stuck.
                                    count1 = count1 + 1;
                                    if (macrotext.Length > 3)
                                        macrotext = macrotext.Substring(3, macrotext.Length - 3);
                                    else
                                    {
                                        macrotext = "";
                                        break;
                                    }
                                }
                            }

                            string oneOrTwo = ", 1";

                            if (i > MyCoordsTable[devtype].layer2offset - 1)
                                oneOrTwo = ", 2";

                            // Each code still marked adds its own entry, so a key with two stuck
                            // codes is listed twice.
                            for (int j = 0; j < 255; j++)
                            {
                                if (stuckon[j] == true)
                                {
                                    int index = MyCoordsTable[devtype].sctocid[i];
                                    if (index != -1)
                                    {
                                        string settext = MyCoordsTable[devtype].buttonnames[index] + oneOrTwo;
                                        stickykeys.Add(settext);
                                    }
                                }
                            }
                            // For example, "01 02 1E FE 1E" expects 1 + 2 = 3. 1E counts 1 and FE
                            // counts 2, so the total matches and 1E ends released. With "02 02" at
                            // the front the same body counts 3 against 4, and the key is flagged.
                            if (count1 != presscount + releasecount)
                            {
                                int index = MyCoordsTable[devtype].sctocid[i];
                                if (index != -1)
                                {
                                    string settext = MyCoordsTable[devtype].buttonnames[index] + oneOrTwo;
                                    errorkeys.Add(settext);
                                }
                            }
                        }

                    }
                }
            }
            // Only the first list that is not empty is shown, in the order macro errors, stuck
            // keys, then LCD. Answering Yes returns false so the action proceeds, and No returns
            // true to stop it.
            if (errorkeys.Count > 0)
            {
                string output2 = "";
                for (int i = 0; i < errorkeys.Count; i++)
                {
                    output2 = output2 + errorkeys[i].ToString() + ", ";
                }
                // The trailing ", " left by the join loop is cut off.
                output2 = output2.Substring(0, output2.Length - 2);
                DialogResult output = MessageBox.Show("Macro error detected on : " + output2 + ".  Do you still wish to " + action +" them?", title, MessageBoxButtons.YesNo);
                if (output == DialogResult.Yes)
                    return false;
                else
                    return true;
            }

            if (stickykeys.Count > 0)
            {
                string output2 = "";
                for (int i = 0; i < stickykeys.Count; i++)
                {
                    output2 = output2 + stickykeys[i].ToString() + ", ";
                }
                output2 = output2.Substring(0, output2.Length - 2);
                DialogResult output = MessageBox.Show("Stuck keys detected on : " + output2 + ".  Do you still wish to " + action + " them?", title, MessageBoxButtons.YesNo);
                if (output == DialogResult.Yes)
                    return false;
                else
                    return true;
            }
            // LCD keys with empty macros still there after macro change to empty
            if (emptyLCD.Count > 0)
            {
                string output2 = "";
                for (int i = 0; i < emptyLCD.Count; i++)
                {
                    output2 = output2 + emptyLCD[i].ToString() + ", ";
                }
                output2 = output2.Substring(0, output2.Length - 2);
                DialogResult output = MessageBox.Show("LCD error detected on keys: " + output2 + ".  Do you still wish to " + action + " them?", title, MessageBoxButtons.YesNo);
                if (output == DialogResult.Yes)
                    return false;
                else
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Sends wData with its first three bytes set to 0, 199 and 1 to the selected device. The
        /// remaining bytes of wData keep whatever earlier writes left in them.
        /// </summary>
        private void BtnSaveBacklighting_Click(object sender, EventArgs e)
        {
            if (selecteddevice != -1)
            {
                wData[0] = 0;
                wData[1] = 199;
                wData[2] = 1;

                int ret = 404;
                // WriteData is retried for as long as it returns 404. blchanges is cleared even
                // when no device is selected.
                while (ret == 404)
                    ret = devices[selecteddevice].WriteData(wData);
            }
            blchanges = false;
        }
        private void Form1_Resize(object sender, EventArgs e)
        {
            // noresize skips exactly one Resize, the one raised when this handler sets the form
            // width below.
            if (noresize)
            {
                noresize = false;
                return;
            }
            if (program.form1 != null)
            if (pictureBox1.Image != null)
            {
                // Right panel
                int wth = pictureBox1.Image.Width;
                int hgt = pictureBox1.Image.Height;
                double ratio = (double)wth / (double)hgt;

                ////////////////////
                // Window sizes  ///
                ////////////////////
                int availablewidth = (groupBox1.Left - pictureBox1.Left) - 10;
                // The width left beside groupBox1 is the client width minus groupBox1.Width and 39
                // pixels of margins. For example, a client width of 1200 and a group box width of
                // 300 leave 861.
                availablewidth = (program.form1.ClientSize.Width - groupBox1.Width - 17 - 10) - 12;
                // The height available runs from the picture's top edge down to the status strip.
                int availableheight = (statusStrip1.Top - pictureBox1.Top);

                // availablewidth / ratio divides an int by a double, so the rounding is real. The picture
                // fills whichever dimension runs out first and keeps the image aspect ratio.
                if ((int)Math.Round(availablewidth / ratio) <= availableheight)
                {   // Leftover x space - set image size based on x width available
                    pictureBox1.Width = availablewidth;
                    pictureBox1.Height = (int)Math.Round(pictureBox1.Width / ratio);
                }
                else
                {   // Leftover y space -  set image size based on y height available
                    pictureBox1.Height = availableheight;
                    pictureBox1.Width = (int)Math.Round(ratio * pictureBox1.Height);
                }
                // The zoom is stored per device type as on-screen height over image height. For
                // example, a 1000x500 image shown 400 high gives 0.8. devtype must be a valid
                // index whenever pictureBox1 has an image.
                MyCoordsTable[devtype].graphiczoom = (double)pictureBox1.Height / (double)pictureBox1.Image.Height;

                // groupBox13 and groupBox14 are placed exactly over groupBox1, 10 pixels right of
                // the picture.
                groupBox1.Left = pictureBox1.Left + pictureBox1.Width + 10;
                groupBox13.Left = groupBox1.Left;
                groupBox14.Left = groupBox1.Left;
                groupBox13.Top = groupBox1.Top;
                groupBox14.Top = groupBox1.Top;

                    // On the first pass only, the tab control is sized to the summed measured
                    // widths of its tab captions, scaled by 1.094, and groupBox1 is widened to fit
                    // it.
                    if (firsttime)
                    {
                        float tabwidth = 0;
                        for (int j = 0; j < tabControl1.TabCount; j++)
                        {
                            SizeF sf = TextRenderer.MeasureText(tabControl1.TabPages[j].Text, tabControl1.TabPages[j].Font);
                            float wdth = sf.Width;
                            tabwidth = tabwidth + wdth;
                        }
                        tabControl1.Width = (int)Math.Round(tabwidth * 1.094);
                        groupBox1.Width = tabControl1.Width + 11;
                        // noresize must be set before the width changes, because that assignment
                        // raises Resize again.
                        noresize = true;
                        program.form1.Width = groupBox1.Left + groupBox1.Width + 28;
                        firsttime = false;
                    }

            }
        }
    }
}
