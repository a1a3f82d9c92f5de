using PIEHid32Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        // The RGB dim factors kept by ToggleBacklights while a blinking unit is dark.
        private int togglebank1, togglebank2;

        private void enterBacklightingSetupToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (devtype == -1) return;
            if (BtnStart.Text == "Stop Recording")
            {
                BtnStart_Click(this, null);
            }
            Deselect();
            groupBox1.Visible = false;
            groupBox14.Visible = false;
            groupBoxMIDI.Visible = false;
            groupBox13.Visible = true;
            savetoolStripButton.ToolTipText = "Save backlighting to device";
            if (MyCoordsTable[devtype].blavailablergb)
            {
                ShowBacklightsRGB();
            }
            else
            {
                ShowBacklights();
            }
        }

        private void exitBacklightingSetupToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            BtnBLDone_Click(sender, e);
        }

        private void tbRGBInt_ValueChanged(object sender, EventArgs e)
        {
            // cboColor has already put the full-intensity values in the boxes: only its flag is
            // cleared, which lets the intensity boxes send again.
            if (dontchangergbint)
            {
                dontchangergbint = false;
                return;
            }
            if (cboColor.SelectedIndex == -1) return;
            // The slider value is the brightness row of MyRGBTable, 9 being full.
            txtR.Text = MyRGBTable[cboColor.SelectedIndex].red[tbRGBInt.Value].ToString();
            txtG.Text = MyRGBTable[cboColor.SelectedIndex].green[tbRGBInt.Value].ToString();
            txtB.Text = MyRGBTable[cboColor.SelectedIndex].blue[tbRGBInt.Value].ToString();
        }

        /// <summary>
        /// Drops the backlight info that CheckforBLInfo looks for, so a saved file gets no
        /// Backlighting block. The unit itself is not changed.
        /// </summary>
        private void BtnClearBLInfo_Click(object sender, EventArgs e)
        {
            if (devtype == -1) return;
            bank1intensity = -1;
            bank2intensity = -1;
            bank1intensityrgb = -1;
            bank2intensityrgb = -1;
            for (int i = 0; i < MAX_SC; i++)
            {
                MyMacroTable[i].bank1 = -1;
                MyMacroTable[i].bank2 = -1;
                MyMacroTable[i].bank1r = -1;
                MyMacroTable[i].bank1g = -1;
                MyMacroTable[i].bank1b = -1;
                MyMacroTable[i].bank2r = -1;
                MyMacroTable[i].bank2g = -1;
                MyMacroTable[i].bank2b = -1;
            }
            blchangesfile = true;
            if (selectedfile != "")
            {
                this.Text = title + " - " + Path.GetFileName(selectedfile) + "*";
            }
            if (MyCoordsTable[devtype].blavailablergb)
            {
                ShowBacklightsRGB();
            }
            else
            {
                ShowBacklights();
            }
        }

        /// <summary>
        /// One blink step of an RGB unit. In the lit phase (toggleon) the unit's two dim factors
        /// are read (0xA7, the same for every LED) and set to 0 (0xA4); in the dark phase the
        /// kept values are sent back. toggleon then flips.
        /// </summary>
        public void ToggleBacklights(int hnd)
        {
            int devtypediff = GetdevtypeFromhnd(hnd);
            if (devtypediff == -1) return;
            if (wData == null)
            {
                wData = new byte[devices[hnd].WriteLength];
            }
            int writeResult;
            if (toggleon)
            {
                for (int i = 0; i < devices[hnd].WriteLength; i++)
                {
                    wData[i] = 0;
                }
                wData[1] = 0xA7;
                wData[2] = (byte)Array.Find(MyCoordsTable[devtypediff].bank1rgb, led => led != -1);
                writeResult = 404;
                while (writeResult == 404)
                {
                    writeResult = devices[hnd].WriteData(wData);
                }
                byte[] buff = new byte[80];
                int cnt = 0;
                int stat = devices[hnd].BlockingReadData(ref buff, 100);
                while ((stat == 0 && buff[2] != 0xa7) || stat == 304)
                {
                    if (stat == 304) { cnt = cnt + 99; }
                    cnt++;
                    if (cnt > 1000) { break; }
                    stat = devices[hnd].BlockingReadData(ref buff, 100);
                }
                togglebank1 = buff[14];
                togglebank2 = buff[15];
            }
            for (int i = 0; i < devices[hnd].WriteLength; i++)
            {
                wData[i] = 0;
            }
            wData[1] = 0xA4;
            wData[2] = (byte)(toggleon ? 0 : togglebank1);
            wData[3] = (byte)(toggleon ? 0 : togglebank2);
            writeResult = 404;
            while (writeResult == 404)
            {
                writeResult = devices[hnd].WriteData(wData);
            }
            toggleon = !toggleon;
        }

        private void toggletimer_Tick(object sender, EventArgs e)
        {
            ToggleBacklights(thishnd);
        }

        private void enterLargeKeycapSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (devtype == -1) return;
            if (BtnStart.Text == "Stop Recording")
            {
                BtnStart_Click(this, null);
            }
            Deselect();
            selectedkeys.Clear();
            groupBox1.Visible = false;
            groupBox13.Visible = false;
            groupBoxMIDI.Visible = false;
            groupBox14.Visible = true;
            RBQuad.Checked = false;
            RBQuad.Enabled = false;
            RBNone.Checked = false;
            RBNone.Enabled = false;
            // Write device reads this check (Form1.WriteDevice.cs).
            largeKeySetupToolStripMenuItem.Checked = true;
            ShowIcons();
            LblInstruction.Text = "Ctrl or Shift click 2 or 4 keys to merge them; click a large key to unmerge it.";
        }

        private void exitLargeKeycapSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            button1_Click(sender, e);
            Deselect();
            selectedkeys.Clear();
            largeKeySetupToolStripMenuItem.Checked = false;
            ShowIcons();
        }

        /// <summary>
        /// Wired to both RS232b boxes: rebuilds the key's macro from the two boxes as ParseRS232b
        /// reads it: make count (FF msb lsb above 254), break count, press bytes, release bytes.
        /// The press part starts with the serial command block FC 02 D8 xx, by which the reader
        /// knows the macro as RS232b.
        /// </summary>
        private void txtRS232bPress_TextChanged(object sender, EventArgs e)
        {
            if (devtype == -1)
                return;
            // Set while ParseRS232b fills the boxes.
            if (rs232btext1)
                return;
            List<byte> press = RS232bBytes(txtRS232bPress.Text);
            List<byte> release = RS232bBytes(txtRS232bRelease.Text);
            // The block's last byte is 00. Two empty boxes leave the key with no macro, as Clear
            // Macro does.
            bool empty = press.Count == 0 && release.Count == 0;
            if (!empty)
                press.InsertRange(0, new byte[] { 0xFC, 0x02, 0xD8, 0x00 });
            string tstr = BinToHex((byte)press.Count);
            if (press.Count > 254)
            {
                tstr = "FF " + BinToHex((byte)(press.Count >> 8)) + " " + BinToHex((byte)press.Count);
            }
            tstr = tstr + " " + BinToHex((byte)release.Count);
            press.AddRange(release);
            foreach (byte b in press)
            {
                tstr = tstr + " " + BinToHex(b);
            }
            MyMacroTable[currentsc].macroj = tstr;
            MyMacroTable[currentsc].macrotype = empty ? -1 : 1200;
            changes = true;
            if (selectedfile != "")
            {
                Text = title + " - " + Path.GetFileName(selectedfile) + "*";
            }
            ShowIconsSingle(currentcid, currentcid);
            ShowTarget(currentcid);
        }

        /// <summary>
        /// Reads one RS232b box in the notation it shows (lastradiobutton): ASCII text, or hex or
        /// decimal values separated by commas.
        /// </summary>
        private List<byte> RS232bBytes(string text)
        {
            if (lastradiobutton == rbAscii)
                return new List<byte>(Encoding.ASCII.GetBytes(text));
            List<byte> bytes = new List<byte>();
            foreach (string s in text.Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                bytes.Add(lastradiobutton == rbHex ? HexToBin(s) : (byte)Convert.ToInt32(s));
            }
            return bytes;
        }

        private void rbAscii_CheckedChanged(object sender, EventArgs e)
        {
            ShowRS232bAs(rbAscii);
        }

        private void rbHex_CheckedChanged(object sender, EventArgs e)
        {
            ShowRS232bAs(rbHex);
        }

        private void rbDec_CheckedChanged(object sender, EventArgs e)
        {
            ShowRS232bAs(rbDec);
        }

        // CheckedChanged fires for the button left and the one chosen; only the chosen one redisplays.
        private void ShowRS232bAs(RadioButton rb)
        {
            if (!rb.Checked)
                return;
            lastradiobutton = rb;
            if (devtype == -1 || currentsc == -1 || MyMacroTable[currentsc].macroj == "")
                return;
            ParseRS232b(MyMacroTable[currentsc].macroj);
        }

        private void btnRS232Settings2_Click(object sender, EventArgs e)
        {
            if (selecteddevice == -1)
                return;
            if (cboBaudRate2.SelectedIndex == -1 || cboParity2.SelectedIndex == -1 || cboDataBits.SelectedIndex == -1 || cboStopBits.SelectedIndex == -1)
                return;
            int ret;
            for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
            {
                wData[i] = 0;
            }
            wData[0] = 0;   // Report ID
            wData[1] = 0x8C;   // Set RS232 settings; 0x8D reads them back
            wData[2] = (byte)cboBaudRate2.SelectedIndex;
            wData[3] = (byte)cboParity2.SelectedIndex;
            wData[4] = (byte)(cboDataBits.SelectedIndex + 5);   // data bits, 5-8
            wData[5] = (byte)(cboStopBits.SelectedIndex + 2);   // stop bits as 0x8D returns them (index + 2)
            ret = devices[selecteddevice].WriteData(wData);
            if (ret != 0)
            {
                toolStripStatusLabel1.Text = "Write Fail: " + ret.ToString();
            }
        }

        private void btnJoystickSettings_Click(object sender, EventArgs e)
        {
            program.form8.ShowDialog();
        }

        private void toolStripLabel2_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// True when a key of either layer holds a macro that differs from what was written, so
        /// the prompts that read mismatch see keys that are not drawn. "00 00" counts as empty,
        /// as in the icons.
        /// </summary>
        private bool UnwrittenMacros()
        {
            if (devtype == -1 || workingoffline)
                return false;
            int layers = MyCoordsTable[devtype].layer2offset > 0 ? 2 : 1;
            for (int i = 1; i < MAX_CID; i++)
            {
                if (MyCoordsTable[devtype].sc[i] == -1)
                    continue;
                for (int layer = 0; layer < layers; layer++)
                {
                    int index = (layer * MyCoordsTable[devtype].layer2offset) + MyCoordsTable[devtype].sc[i];
                    string written = MyMacroTable[index].written.ToUpper().Trim();
                    string macro = MyMacroTable[index].macroj.ToUpper().Trim();
                    if ((written == "00 00" ? "" : written) != (macro == "00 00" ? "" : macro))
                        return true;
                }
            }
            return false;
        }
    }
}
