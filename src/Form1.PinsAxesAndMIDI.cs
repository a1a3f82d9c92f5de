/*
 * Drives three areas of the main form: pin direction changes on the selected device, checks on
 * mouse and game-axis text boxes before their macros are rebuilt, and MIDI macro editing; it also
 * starts a separate calibration program. Pin changes update per-pin flag arrays, pack them into
 * bitmasks and send a command report plus a follow-up report through WriteData. MIDI edits rewrite
 * the current MyMacroTable entry as a hex string whose first two pairs count the press and release
 * bytes, and the display and radio handlers parse that same format back. The flags dontchange,
 * midi3byte, midisysex and donttriggermidi let code-driven control changes skip handler work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TellaNor
{
    public partial class Form1
    {

        /// <summary>
        /// Marks the current pin as an input and sends the whole pin map again, not just the
        /// changed pin. The Pid picks the report layout: 1351 to 1354 use reports 160 and 162 with
        /// two mask pairs, 1456 uses 166 and 183 with one pair, and any other device is handled
        /// only when xbloxgpioflag is set, through reports 147 and 148. With selecteddevice at -1
        /// nothing happens.
        /// </summary>
        private void tsInputD_Click(object sender, EventArgs e)
        {

            if (selecteddevice != -1)
            {
                // Passes lastcurrentcid as the second argument, where tsOutput_Click passes
                // currentcid twice.
                ShowIconsSingle(currentcid, lastcurrentcid);

                switch (devices[selecteddevice].Pid)
                {
                    //excludes these two devices 7-11
                    case 1351:
                    case 1352:
                    case 1353:
                    case 1354:
                        // Both flags are set together, so a pin made an input is counted in the
                        // gpio mask and in the input mask.
                        gpioconfig[currentcid] = 1;
                        inputconfig[currentcid] = 1;

                        // Pins 7 to 10 go to bits 0 to 3 of iogpio1 and pins 1 to 6 go to bits 0
                        // to 5 of iogpio2; pin 0 and pins above 10 are never packed. Example: pins
                        // 1, 3 and 9 set give iogpio2 0x05 and iogpio1 0x04.
                        byte iogpio1 = 0;
                        byte iogpio2 = 0;
                        if (gpioconfig[7] == 1)
                            iogpio1 = (byte)(iogpio1 | 0x1);
                        if (gpioconfig[8] == 1)
                            iogpio1 = (byte)(iogpio1 | 0x2);
                        if (gpioconfig[9] == 1)
                            iogpio1 = (byte)(iogpio1 | 0x4);
                        if (gpioconfig[10] == 1)
                            iogpio1 = (byte)(iogpio1 | 0x8);
                        if (gpioconfig[1] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x1);
                        if (gpioconfig[2] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x2);
                        if (gpioconfig[3] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x4);
                        if (gpioconfig[4] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x8);
                        if (gpioconfig[5] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x10);
                        if (gpioconfig[6] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x20);

                        // inputconfig1 and inputconfig2 are fields, not locals: tsOutput_Click
                        // sends them without repacking, so the values built here are what a later
                        // output change repeats. They are zeroed first because each bit is only
                        // ever ORed in.
                        inputconfig1 = 0;
                        inputconfig2 = 0;

                        if (inputconfig[7] == 1)
                            inputconfig1 = (byte)(inputconfig1 | 0x1);
                        if (inputconfig[8] == 1)
                            inputconfig1 = (byte)(inputconfig1 | 0x2);
                        if (inputconfig[9] == 1)
                            inputconfig1 = (byte)(inputconfig1 | 0x4);
                        if (inputconfig[10] == 1)
                            inputconfig1 = (byte)(inputconfig1 | 0x8);
                        if (inputconfig[1] == 1)
                            inputconfig2 = (byte)(inputconfig2 | 0x1);
                        if (inputconfig[2] == 1)
                            inputconfig2 = (byte)(inputconfig2 | 0x2);
                        if (inputconfig[3] == 1)
                            inputconfig2 = (byte)(inputconfig2 | 0x4);
                        if (inputconfig[4] == 1)
                            inputconfig2 = (byte)(inputconfig2 | 0x8);
                        if (inputconfig[5] == 1)
                            inputconfig2 = (byte)(inputconfig2 | 0x10);
                        if (inputconfig[6] == 1)
                            inputconfig2 = (byte)(inputconfig2 | 0x20);

                        int r2;

                        // Clears the full report length first, so bytes past those set below go
                        // out as zero instead of keeping values from an earlier report.
                        for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                            wData[j] = 0;

                        // Byte 0 stays 0 and byte 1 selects the command; bytes 2 to 5 carry the
                        // two gpio masks followed by the two input masks, in that order.
                        wData[0] = 0;
                        wData[1] = 160; //or simple event action
                        wData[2] = iogpio1; // 1 based value  iogpio to ignore bits
                        wData[3] = iogpio2; // 1 based value  iogpio to ignore bits                 
                        wData[4] = inputconfig1; //Input Device
                        wData[5] = inputconfig2; //Input Mappings 

                        // Seeding r2 with 404 forces at least one write. The write repeats only
                        // while it returns 404, so a device that keeps returning 404 keeps this
                        // loop running, and any other value ends it without being examined.
                        r2 = 404;
                        while (r2 == 404)
                        {
                            r2 = devices[selecteddevice].WriteData(wData);
                        }

                        //// echo back                  

                        for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                            wData[j] = 0;

                        // The second report carries only command 162, with every other byte zero,
                        // and it always follows a 160 report.
                        wData[0] = 0;
                        wData[1] = 162; //or simple event action
                        r2 = 404;
                        while (r2 == 404)
                        {
                            r2 = devices[selecteddevice].WriteData(wData);
                        }

                        break;
                    // For device 1456 only pins 1 to 5 are packed here, bit n-1 for pin n, into
                    // one gpio byte and one input byte. Example: pins 2 and 5 set give 0x12.
                    case 1456:

                        gpioconfig[currentcid] = 1;
                        inputconfig[currentcid] = 1;

                        byte iogpio = 0;
                        if (gpioconfig[1] == 1)
                            iogpio = (byte)(iogpio | 0x1);
                        if (gpioconfig[2] == 1)
                            iogpio = (byte)(iogpio | 0x2);
                        if (gpioconfig[3] == 1)
                            iogpio = (byte)(iogpio | 0x4);
                        if (gpioconfig[4] == 1)
                            iogpio = (byte)(iogpio | 0x8);
                        if (gpioconfig[5] == 1)
                            iogpio = (byte)(iogpio | 0x10);


                        // Reuses the inputconfig1 field for this device's single input mask;
                        // inputconfig2 keeps whatever it held.
                        inputconfig1 = 0;

                        if (inputconfig[1] == 1)
                            inputconfig1 = (byte)(inputconfig1 | 0x1);
                        if (inputconfig[2] == 1)
                            inputconfig1 = (byte)(inputconfig1 | 0x2);
                        if (inputconfig[3] == 1)
                            inputconfig1 = (byte)(inputconfig1 | 0x4);
                        if (inputconfig[4] == 1)
                            inputconfig1 = (byte)(inputconfig1 | 0x8);
                        if (inputconfig[5] == 1)
                            inputconfig1 = (byte)(inputconfig1 | 0x10);

                        int r;

                        for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                            wData[j] = 0;

                        // Report 166 holds the gpio mask in byte 2 and the input mask in byte 3.
                        wData[0] = 0;
                        wData[1] = 166; //or simple event action
                        wData[2] = iogpio; // 1 based value  iogpio to ignore bits                 
                        wData[3] = inputconfig1; //Input Device                         

                        r = 404;
                        while (r == 404)
                        {
                            r = devices[selecteddevice].WriteData(wData);
                        }

                        //// echo back                  

                        for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                            wData[j] = 0;

                        // Report 183 follows 166 with no data bytes.
                        wData[0] = 0;
                        wData[1] = 183; //or simple event action

                        r = 404;
                        while (r == 404)
                        {
                            r = devices[selecteddevice].WriteData(wData);
                        }

                        break;
                    // Other devices change only when xbloxgpioflag is set; otherwise the click
                    // does nothing beyond the icon redraw above.
                    default:
                        //for xbox, send 147 and 148 to set these flags too.
                        if (xbloxgpioflag)
                        {
                            // Finds which of the four xbloxcids slots holds the current pin. If
                            // several match, the last one wins; if none matches, i stays 0 and
                            // slot 0 is changed.
                            int i = 0;
                            int r1;
                            for (int j = 0; j < 4; j++) //go through all 4, keeping status as is, setting the button we added
                            {
                                if (xbloxcids[j] == currentcid)
                                {
                                    i = j;
                                }
                            }

                            xbloxgpioconfig[i] = 1; //turn on button that we added
                            xbloxinputconfig[i] = 1;

                            // Packs the four slots into the low four bits of each byte: gpio flags
                            // into xbloxgpio1 and input flags into xbloxgpio2. Example: slots 0
                            // and 2 on give 0x05 in both.
                            byte xbloxgpio1 = 0;
                            byte xbloxgpio2 = 0;

                            if (xbloxgpioconfig[0] == 1)
                                xbloxgpio1 = (byte)(xbloxgpio1 | 0x1);
                            if (xbloxgpioconfig[1] == 1)
                                xbloxgpio1 = (byte)(xbloxgpio1 | 0x2);
                            if (xbloxgpioconfig[2] == 1)
                                xbloxgpio1 = (byte)(xbloxgpio1 | 0x4);
                            if (xbloxgpioconfig[3] == 1)
                                xbloxgpio1 = (byte)(xbloxgpio1 | 0x8);
                            if (xbloxinputconfig[0] == 1)
                                xbloxgpio2 = (byte)(xbloxgpio2 | 0x1);
                            if (xbloxinputconfig[1] == 1)
                                xbloxgpio2 = (byte)(xbloxgpio2 | 0x2);
                            if (xbloxinputconfig[2] == 1)
                                xbloxgpio2 = (byte)(xbloxgpio2 | 0x4);
                            if (xbloxinputconfig[3] == 1)
                                xbloxgpio2 = (byte)(xbloxgpio2 | 0x8);

                            for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                                wData[j] = 0;

                            // Report 147 carries both four-bit masks; report 148 follows with no
                            // data bytes.
                            wData[0] = 0;
                            wData[1] = 147; //or simple event action
                            wData[2] = xbloxgpio1; // 1 based value  iogpio to ignore bits
                            wData[3] = xbloxgpio2; // 1 based value  iogpio to ignore bits

                            r1 = 404;
                            while (r1 == 404)
                            {
                                r1 = devices[selecteddevice].WriteData(wData);
                            }

                            for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                                wData[j] = 0;

                            wData[0] = 0;
                            wData[1] = 148; //or simple event action

                            r1 = 404;
                            while (r1 == 404)
                            {
                                r1 = devices[selecteddevice].WriteData(wData);
                            }

                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Reverses tsInputD_Click for the current pin, on the same device families and with the
        /// same reports, but for 1351 to 1456 it clears only the gpio side: the pin's inputconfig
        /// entry stays set, and the stored inputconfig1 and inputconfig2 are sent as they are.
        /// Under xbloxgpioflag both flags of the matched slot are cleared.
        /// </summary>
        private void tsOutput_Click(object sender, EventArgs e)
        {
            if (selecteddevice != -1)
            {
                // Redraws only the current pin, passing it as both arguments.
                ShowIconsSingle(currentcid, currentcid);

                switch (devices[selecteddevice].Pid)
                {
                    //excludes these two devices 7-11
                    case 1351:
                    case 1352:
                    case 1353:
                    case 1354:
                        // Only the gpio flag drops to 0; inputconfig[currentcid] keeps its value.
                        gpioconfig[currentcid] = 0;

                        // Same packing as in tsInputD_Click: pins 7 to 10 into iogpio1, pins 1 to
                        // 6 into iogpio2.
                        byte iogpio1 = 0;
                        byte iogpio2 = 0;
                        if (gpioconfig[7] == 1)
                            iogpio1 = (byte)(iogpio1 | 0x1);
                        if (gpioconfig[8] == 1)
                            iogpio1 = (byte)(iogpio1 | 0x2);
                        if (gpioconfig[9] == 1)
                            iogpio1 = (byte)(iogpio1 | 0x4);
                        if (gpioconfig[10] == 1)
                            iogpio1 = (byte)(iogpio1 | 0x8);
                        if (gpioconfig[1] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x1);
                        if (gpioconfig[2] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x2);
                        if (gpioconfig[3] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x4);
                        if (gpioconfig[4] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x8);
                        if (gpioconfig[5] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x10);
                        if (gpioconfig[6] == 1)
                            iogpio2 = (byte)(iogpio2 | 0x20);

                        int r4;

                        for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                            wData[j] = 0;

                        wData[0] = 0;
                        wData[1] = 160; //or simple event action
                        wData[2] = iogpio1; // 1 based value  iogpio to ignore bits
                        wData[3] = iogpio2; // 1 based value  iogpio to ignore bits  
                        // These are the values last stored in the inputconfig1 and inputconfig2
                        // fields; this handler does not rebuild them.
                        wData[4] = inputconfig1; //Input Device
                        wData[5] = inputconfig2; //Input Mappings 

                        r4 = 404;
                        while (r4 == 404)
                        {
                            r4 = devices[selecteddevice].WriteData(wData);
                        }

                        // echo back

                        for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                            wData[j] = 0;

                        wData[0] = 0;
                        wData[1] = 162; //or simple event action

                        r4 = 404;
                        while (r4 == 404)
                        {
                            r4 = devices[selecteddevice].WriteData(wData);
                        }

                        break;
                    case 1456:
                        gpioconfig[currentcid] = 0;

                        // Pins 1 to 6 map to bits 0 to 5 of iogpio.
                        byte iogpio = 0;

                        if (gpioconfig[1] == 1)
                            iogpio = (byte)(iogpio | 0x1);
                        if (gpioconfig[2] == 1)
                            iogpio = (byte)(iogpio | 0x2);
                        if (gpioconfig[3] == 1)
                            iogpio = (byte)(iogpio | 0x4);
                        if (gpioconfig[4] == 1)
                            iogpio = (byte)(iogpio | 0x8);
                        if (gpioconfig[5] == 1)
                            iogpio = (byte)(iogpio | 0x10);
                        if (gpioconfig[6] == 1)
                            iogpio = (byte)(iogpio | 0x20);

                        int r1;
                        for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                            wData[j] = 0;

                        wData[0] = 0;
                        wData[1] = 166; //or simple event action
                        wData[2] = iogpio; // 1 based value  iogpio to ignore bits                 
                        // inputconfig1 goes out as stored.
                        wData[3] = inputconfig1; //Input Device                         

                        r1 = 404;
                        while (r1 == 404)
                        {
                            r1 = devices[selecteddevice].WriteData(wData);
                        }

                        // echo back                        

                        for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                            wData[j] = 0;

                        wData[0] = 0;
                        wData[1] = 183; //or simple event action

                        r1 = 404;
                        while (r1 == 404)
                        {
                            r1 = devices[selecteddevice].WriteData(wData);
                        }

                        break;
                    default:
                        //for xbox, send 147 and 148 to set these flags too.
                        if (xbloxgpioflag)
                        {
                            int i = 0;
                            int r2;

                            for (int j = 0; j < 4; j++) //go through all 4, keeping status as is, setting the button we added
                            {
                                if (xbloxcids[j] == currentcid)
                                {
                                    i = j;
                                }
                            }

                            // Clears both flags of the matched slot, which is slot 0 if none
                            // matched, then repacks all four slots as tsInputD_Click does.
                            xbloxgpioconfig[i] = 0; //turn off our added button
                            xbloxinputconfig[i] = 0;

                            byte xbloxgpio1 = 0;
                            byte xbloxgpio2 = 0;

                            if (xbloxgpioconfig[0] == 1)
                                xbloxgpio1 = (byte)(xbloxgpio1 | 0x1);
                            if (xbloxgpioconfig[1] == 1)
                                xbloxgpio1 = (byte)(xbloxgpio1 | 0x2);
                            if (xbloxgpioconfig[2] == 1)
                                xbloxgpio1 = (byte)(xbloxgpio1 | 0x4);
                            if (xbloxgpioconfig[3] == 1)
                                xbloxgpio1 = (byte)(xbloxgpio1 | 0x8);
                            if (xbloxinputconfig[0] == 1)
                                xbloxgpio2 = (byte)(xbloxgpio2 | 0x1);
                            if (xbloxinputconfig[1] == 1)
                                xbloxgpio2 = (byte)(xbloxgpio2 | 0x2);
                            if (xbloxinputconfig[2] == 1)
                                xbloxgpio2 = (byte)(xbloxgpio2 | 0x4);
                            if (xbloxinputconfig[3] == 1)
                                xbloxgpio2 = (byte)(xbloxgpio2 | 0x8);

                            for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                                wData[j] = 0;

                            wData[0] = 0;
                            wData[1] = 147; //or simple event action
                            wData[2] = xbloxgpio1; // 1 based value  iogpio to ignore bits
                            wData[3] = xbloxgpio2; // 1 based value  iogpio to ignore bits

                            r2 = 404;
                            while (r2 == 404)
                            {
                                r2 = devices[selecteddevice].WriteData(wData);
                            }

                            // echo back

                            for (int j = 0; j < devices[selecteddevice].WriteLength; j++)
                                wData[j] = 0;

                            wData[0] = 0;
                            wData[1] = 148; //or simple event action

                            r2 = 404;
                            while (r2 == 404)
                            {
                                r2 = devices[selecteddevice].WriteData(wData);
                            }

                        }
                        break;
                }
            }
        }

        private void tabControl1_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        // launch the calibration program
        private void absoluteMouseCalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Looks for AbsoluteMouseCalibration.exe beside this program's executable and starts
            // it as a separate process that is not waited on. If the file is absent nothing
            // happens and no message is shown.
            string pathcal;

            pathcal = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), "AbsoluteMouseCalibration.exe");

            if (System.IO.File.Exists(pathcal))
            {
                System.Diagnostics.Process.Start(pathcal);
            }

        }

        #region Mouse Macros

        // Event Handlers for x, y positions and zoom values of MouseTab
        private void TxtMouseLeft_TextChanged(object sender, EventArgs e)
        {
            // dontchange is a one-shot guard shared by all the handlers in this region: when it is
            // set, the next TextChanged from any of these boxes clears it and returns, so only
            // that one event skips the macro rebuild.
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            // Convert.ToInt32 serves only as a check. Empty, non-numeric or out-of-range text
            // throws, and the catch returns without touching the macro. Example: "12a" or
            // "99999999999" leaves the macro unchanged, while "-5" passes.
            try
            {
                Convert.ToInt32(TxtMouseLeft.Text);
            }
            catch
            {
                return;
            }

            // Each direction box passes its own number: left 6, right 7, up 8, down 9, scroll up
            // 10, scroll down 11.
            SetMouseMacro(6);
        }

        private void TxtMouseRight_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            try
            {
                Convert.ToInt32(TxtMouseRight.Text);
            }
            catch
            {
                return;
            }

            SetMouseMacro(7);
        }

        private void TxtMouseUp_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            try
            {
                Convert.ToInt32(TxtMouseUp.Text);
            }
            catch
            {
                return;
            }

            SetMouseMacro(8);
        }

        private void TxtMouseDown_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            try
            {
                Convert.ToInt32(TxtMouseDown.Text);
            }
            catch
            {
                return;
            }

            SetMouseMacro(9);
        }

        private void TxtMouseScrollUp_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            try
            {
                Convert.ToInt32(TxtMouseScrollUp.Text);
            }
            catch
            {
                return;
            }

            SetMouseMacro(10);
        }

        private void TxtMouseScrollDown_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            try
            {
                Convert.ToInt32(TxtMouseScrollDown.Text);
            }
            catch
            {
                return;
            }

            SetMouseMacro(11);
        }

        private void txtAbsX_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            try
            {
                Convert.ToInt32(txtAbsX.Text);
            }
            catch
            {
                return;
            }

            // txtAbsX and txtAbsY both pass 12, so a change in either rebuilds the same mouse
            // macro.
            SetMouseMacro(12);
        }

        private void txtAbsY_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            try
            {
                Convert.ToInt32(txtAbsY.Text);
            }
            catch
            {
                return;
            }

            SetMouseMacro(12);
        }

        private void txtXrel_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            TextBox temp = (TextBox)sender;
            // Game-axis boxes add two early returns. A lone minus sign, or blank or
            // whitespace-only text, is skipped before parsing, so typing the start of a negative
            // number leaves the macro unchanged.
            if (temp.Text == "-")
                return;

            if (temp.Text.Trim() == "")
                return;

            try
            {
                Convert.ToInt32(txtXrel.Text);
            }
            catch
            {
                return;
            }

            // The X and Y relative boxes both pass 41 and the Z relative box passes 42; the
            // absolute X and Y boxes share 43, and txtZrabs, txtZabs and txtSliderabs pass 44, 45
            // and 46.
            SetGameMacro(41);
        }

        private void txtYrel_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            TextBox temp = (TextBox)sender;
            if (temp.Text == "-")
                return;

            if (temp.Text.Trim() == "")
                return;

            try
            {
                Convert.ToInt32(txtYrel.Text);
            }
            catch
            {
                return;
            }

            SetGameMacro(41);
        }

        private void txtZrel_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            TextBox temp = (TextBox)sender;
            if (temp.Text == "-")
                return;

            if (temp.Text.Trim() == "")
                return;

            try
            {
                Convert.ToInt32(txtZrel.Text);
            }
            catch
            {
                return;
            }

            SetGameMacro(42);
        }

        private void txtXabs_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            TextBox temp = (TextBox)sender;
            if (temp.Text == "-")
                return;

            if (temp.Text.Trim() == "")
                return;

            try
            {
                Convert.ToInt32(txtXabs.Text);
            }
            catch
            {
                return;
            }

            SetGameMacro(43);
        }

        private void txtYabs_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            TextBox temp = (TextBox)sender;
            if (temp.Text == "-")
                return;

            if (temp.Text.Trim() == "")
                return;

            try
            {
                Convert.ToInt32(txtYabs.Text);
            }
            catch
            {
                return;
            }

            SetGameMacro(43);
        }

        private void txtZrabs_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            TextBox temp = (TextBox)sender;
            if (temp.Text == "-")
                return;

            if (temp.Text.Trim() == "")
                return;

            try
            {
                Convert.ToInt32(txtZrabs.Text);
            }
            catch
            {
                return;
            }

            SetGameMacro(44);
        }

        private void txtZabs_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            TextBox temp = (TextBox)sender;
            if (temp.Text == "-")
                return;

            if (temp.Text.Trim() == "")
                return;

            try
            {
                Convert.ToInt32(txtZabs.Text);
            }
            catch
            {
                return;
            }

            SetGameMacro(45);
        }

        private void txtSliderabs_TextChanged(object sender, EventArgs e)
        {
            if (dontchange)
            {
                dontchange = false;
                return;
            }

            TextBox temp = (TextBox)sender;
            if (temp.Text == "-")
                return;

            if (temp.Text.Trim() == "")
                return;

            try
            {
                Convert.ToInt32(txtSliderabs.Text);
            }
            catch
            {
                return;
            }

            SetGameMacro(46);
        }

        private void listBox2_MouseDown(object sender, MouseEventArgs e)
        {

        }

       

        #endregion

        #region MidiTab

        /// <summary>
        /// Extracts the MIDI bytes of one side of a macro string, without the leading FC and length
        /// byte. pressrelease 1 selects the press side and 0 the release side. Any other value, a
        /// macro shorter than 12 characters, or a side with a zero count gives an empty string. The
        /// counts are the first two hex pairs, and each byte takes three characters: two for the
        /// value and one for the space.
        /// </summary>
        private string ParseMIDI(string thismacro, int pressrelease)
        {
            string retval = "";

            //check for proper length before doing anything that could cause errors
            if (thismacro.Length < 12)
                return retval;

            //grab data based on press or release button
            if (pressrelease == 1)
            {
                // Example: "06 00 FC 04 A2 90 40 7F" has presscount 6. Skipping 12 characters
                // passes the counts, FC and 04, and (6 - 2) * 3 - 1 = 11 characters give "A2 90 40
                // 7F". The count includes FC and the length byte, hence the -2.
                int presscount = HexToBin(thismacro.Substring(0, 2));

                if (presscount > 0)
                    retval = thismacro.Substring(12, ((presscount - 2) * 3) - 1).Trim();  //-1 to get rid of trailing space   
            }
            else if (pressrelease == 0)
            {
                // For release, the press bytes are cut out first, which is presscount*3 characters from
                // position 6. Then the leading 12 characters are dropped: the two length bytes, FC
                // and the release count.
                int presscount = HexToBin(thismacro.Substring(0, 2));
                // The release count only gates this branch. Its value is not used to measure
                // anything; everything after the press part is taken as the release bytes.
                if (HexToBin(thismacro.Substring(3, 2)) > 0)
                {
                    if (presscount > 0)
                    {
                        retval = thismacro.Remove(6, presscount * 3);
                        retval = retval.Remove(0, 12);
                    }
                    else if (presscount == 0)
                    {
                        // Example: "00 06 FC 04 A2 80 40 00" becomes "A2 80 40 00".
                        retval = thismacro.Remove(0, 12);
                    }
                }
            }

            return retval;
        }
                
        // MIDI Tab Event Handlers
        //  txtMIDI3byte_TextChanged and txtMIDISysEx_TextChanged event handler
        //  Macro is generated using the text box data and the Macro table is populated. 
        //  The values are converted to a hex byte string for easy midi device use. 
        //  The macro is assigned to the press or release part depending on the selected radio button.

        private void txtMIDI3byte_TextChanged(object sender, EventArgs e)
        {
            // With devtype -1 the handler returns before any table access, including the
            // MyCoordsTable[devtype] lookup below.
            if (devtype == -1)
                return;

            // When midi3byte is set, this handler clears it and skips exactly one change.
            if (midi3byte)
            {
                midi3byte = false;
                return;
            }

            // At most 8 characters, which is enough for three space-separated pairs such as "90 40
            // 7F".
            if (txtMIDI3byte.Text.Trim().Length > 8)
                return;

            // 0xA2 leads a three-byte message, and the entered bytes follow it.
            List<byte> raw = new List<byte>();
            raw.Add(0xA2);
            //convert the string of raw text to serial string

            string pressmacro = "";
            string releasemacro = "";
            int makecount = 0;
            int breakcount = 0;

            string hextext = txtMIDI3byte.Text;
            // Reads two characters at a time and trims what is left, so "90 40 7F" and "90407F"
            // both give 90, 40, 7F. A trailing single character is dropped by the loop condition.
            while (hextext.Length > 1)
            {
                raw.Add(HexToBin(hextext.Substring(0, 2))); //take 2 bytes each time and convert to value;
                hextext = hextext.Remove(0, 2);
                hextext = hextext.Trim();
            }
            // Only exactly three parsed bytes plus the A2 marker produce a macro, so shorter
            // entries leave the table unchanged until the third byte is typed.
            if (raw.Count == 4)
            {

                // A current entry of type 400 or 401 clears the paired entry on the other layer:
                // layer2offset is added, or subtracted when CboLayer.SelectedIndex is 1. Example:
                // offset 50 and currentsc 10 on the first layer clear entry 60. In this branch the
                // counts stay 0 and the kept parts stay empty, so the new macro holds only the
                // side being edited.
                if (MyMacroTable[currentsc].macrotype == 400 || MyMacroTable[currentsc].macrotype == 401)
                {
                    int offset = MyCoordsTable[devtype].layer2offset;

                    if (CboLayer.SelectedIndex == 1)
                    {
                        offset = -1 * offset;
                    }

                    //turn the other layer macro off.
                    MyMacroTable[currentsc + offset].macrotype = -1;
                    MyMacroTable[currentsc + offset].macroj = "";
                }
                else if (rbMIDIPress.Checked)
                {
                    //Modify Make/Releasedata with brake/make
                    breakcount = GetBreakCount(MyMacroTable[currentsc].macroj);
                    // Editing the press side keeps the existing release side: its count becomes
                    // the second header byte, and its text is appended after the new press bytes.
                    releasemacro = GetReleaseMacro(breakcount, MyMacroTable[currentsc].macroj);
                }
                else
                {
                    //Modify Releasedata with brake/make data
                    makecount = GetMakeCount(MyMacroTable[currentsc].macroj);
                    int breakcount2 = GetBreakCount(MyMacroTable[currentsc].macroj);
                    // Editing the release side keeps the existing press side, located using both
                    // counts, and places it between the header and the new release bytes.
                    pressmacro = GetPressMacro(makecount, breakcount2, MyMacroTable[currentsc].macroj);
                }

                string temp = "";

                // Turns each raw byte into a two-character hex pair followed by a space; the Trim
                // after the loop removes the last space.
                for (int i = 0; i < raw.Count; i++)
                {
                    temp = temp + BinToHex(raw[i]) + " ";
                }

                temp = temp.Trim();
                if (rbMIDIPress.Checked)
                {
                    // Press side: press count 6 covers FC, the length 04 and the four bytes A2
                    // plus three. Example: entry 90 40 7F with no release part gives "06 00 FC 04
                    // A2 90 40 7F".
                    temp = BinToHex(6) + " " + BinToHex((byte)breakcount) + " FC " + BinToHex(4) + " " + temp + " " + releasemacro;
                    temp = temp.Trim();
                }
                else
                {
                    // Release side: the kept press count comes first, then release count 6, the
                    // kept press bytes, and FC 04 with the new bytes. Example with no press part:
                    // "00 06 FC 04 A2 80 40 00".
                    temp = BinToHex((byte)makecount) + " " + BinToHex(6) + " " + pressmacro + " FC " + BinToHex(4) + " " + temp;
                    temp = temp.Replace("  ", " ").Trim();  // no press part: one space
                }


                //input the custom value into the current index of the macro
                MyMacroTable[currentsc].macroj = temp;
                // Type 1101 marks a three-byte MIDI macro; the radio handlers below test for it
                // and for 1100.
                MyMacroTable[currentsc].macrotype = 1101;


                // Records unsaved edits; when a file is open, the title gets an asterisk after the
                // file name.
                changes = true;

                if (selectedfile != "")
                {
                    this.Text = title + " - " + System.IO.Path.GetFileName(selectedfile) + "*";
                }

                // Refreshes the raw text boxes and icons from the table entry just written, so
                // they show the stored macro rather than the typed text.
                TxtCustom.Text = MyMacroTable[currentsc].macroj;
                TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;
                ShowIconsSingle(currentcid, currentcid);
                ShowTarget(currentcid);
            }
        }

        private void txtMIDISysEx_TextChanged(object sender, EventArgs e)
        {
            if (devtype == -1)
                return;

            if (midisysex)
            {
                midisysex = false;
                return;
            }

            // The same 8-character limit allows up to four bytes without spaces, or three with
            // them.
            if (txtMIDISysEx.Text.Trim().Length > 8)
                return;

            List<byte> raw = new List<byte>();
            // SysEx messages are framed as A1 F0, then the entered bytes, then the F7 added after
            // the loop.
            raw.Add(0xA1);
            raw.Add(0xF0);

            string pressmacro = "";
            string releasemacro = "";
            int makecount = 0;
            int breakcount = 0;

            //convert the string of raw text to serial string
            string hextext = txtMIDISysEx.Text;
            while (hextext.Length > 1)
            {
                raw.Add(HexToBin(hextext.Substring(0, 2))); //take 2 bytes each time and convert to value;
                hextext = hextext.Remove(0, 2);
                hextext = hextext.Trim();
            }
            raw.Add(0xF7);
            // At least one data byte is required, because the frame alone is three bytes.
            if (raw.Count > 3)
            {

                // Layer clearing and keeping of the other side work as in
                // txtMIDI3byte_TextChanged.
                if (MyMacroTable[currentsc].macrotype == 400 || MyMacroTable[currentsc].macrotype == 401)
                {
                    int offset = MyCoordsTable[devtype].layer2offset;

                    if (CboLayer.SelectedIndex == 1)
                    {
                        offset = -1 * offset;
                    }

                    //turn the other layer macro off.
                    MyMacroTable[currentsc + offset].macrotype = -1;
                    MyMacroTable[currentsc + offset].macroj = "";
                }
                else if (rbMIDIPress.Checked)
                {
                    //Modify Make/Releasedata with brake/make
                    breakcount = GetBreakCount(MyMacroTable[currentsc].macroj);
                    releasemacro = GetReleaseMacro(breakcount, MyMacroTable[currentsc].macroj);
                }
                else
                {
                    //Modify Releasedata with brake/make data
                    makecount = GetMakeCount(MyMacroTable[currentsc].macroj);
                    int breakcount2 = GetBreakCount(MyMacroTable[currentsc].macroj);
                    pressmacro = GetPressMacro(makecount, breakcount2, MyMacroTable[currentsc].macroj);

                }

                string temp = "";

                for (int i = 0; i < raw.Count; i++)
                {
                    temp = temp + BinToHex(raw[i]) + " ";
                }

                temp = temp.Trim();

                if (rbMIDIPress.Checked)
                {
                    // Counts follow raw.Count: the length byte after FC equals raw.Count, and the
                    // press count adds 2 for FC and the length byte. Example: data 01 02 gives raw
                    // A1 F0 01 02 F7, so the macro is "07 00 FC 05 A1 F0 01 02 F7".
                    temp = BinToHex((byte)(raw.Count + 2)) + " " + BinToHex((byte)breakcount) + " FC " + BinToHex((byte)raw.Count) + " " + temp + " " + releasemacro;
                    temp = temp.Trim();
                }
                else
                {
                    // Example with no press part: data 01 02 gives "00 07 FC 05 A1 F0 01 02 F7".
                    temp = BinToHex((byte)makecount) + " " + BinToHex((byte)(raw.Count + 2)) + " " + pressmacro + " FC " + BinToHex((byte)raw.Count) + " " + temp;
                    temp = temp.Replace("  ", " ").Trim();  // no press part: one space
                }


                //input the custom value into the current index of the macro
                MyMacroTable[currentsc].macroj = temp;
                // Type 1100 marks a SysEx MIDI macro.
                MyMacroTable[currentsc].macrotype = 1100;                

                changes = true;


                if (selectedfile != "")
                {
                    this.Text = title + " - " + System.IO.Path.GetFileName(selectedfile) + "*";
                }
                              

                TxtCustom.Text = MyMacroTable[currentsc].macroj;
                TxtSuperRaw.Text = MyMacroTable[currentsc].macrojraw;
                ShowIconsSingle(currentcid, currentcid);
                ShowTarget(currentcid);
            }
        }

        /// <summary>
        /// Sends one side of the current macro straight to the selected device as a test. The side
        /// chosen by the press/release radio buttons is cut out, and if it starts with FC, its
        /// bytes after the length byte are written once. Macros of 11 characters or fewer, an empty
        /// chosen side, no selected device, or a side not starting with FC send nothing.
        /// </summary>
        private void btnMIDITest_Click(object sender, EventArgs e)
        {  //Extract the data from the MIDI Macro and use serial write to test

            if (MyMacroTable[currentsc].macroj.Length > 11)
            {
                string thismacro = MyMacroTable[currentsc].macroj;

                int presscount = HexToBin(thismacro.Substring(0, 2));
                int releasecount = HexToBin(thismacro.Substring(3, 2));

                if (rbMIDIPress.Checked)
                {
                    if (presscount > 0)
                    {
                        // The press part is presscount bytes long and starts at character 6, without the
                        // trailing space when it ends the macro. If it is empty, the test is skipped.
                        thismacro = MyMacroTable[currentsc].macroj.Substring(6, presscount * 3 - 1).Trim();
                    }
                    else
                        return;
                }
                else
                {
                    if (releasecount > 0)
                    {
                        // Removes the press part after the six header characters, then the header
                        // itself. Example: "06 06 FC 04 A2 90 40 7F FC 04 A2 80 40 00" loses 18
                        // characters, then 6, leaving "FC 04 A2 80 40 00".
                        thismacro = MyMacroTable[currentsc].macroj.Remove((6), presscount * 3);
                        thismacro = thismacro.Remove(0, 6).Trim();
                    }
                    else
                        return;
                }



                if (thismacro.Substring(0, 2).ToUpper() == "FC" && selecteddevice != -1)
                {
                    for (int i = 0; i < devices[selecteddevice].WriteLength; i++)
                        wData[i] = 0;

                    string temp2 = thismacro + " ";

                    // The byte count comes from the string length, not from the length byte after
                    // FC: "FC 04 A2 90 40 7F" plus a space is 18 characters, and 18 / 3 - 2 = 4.
                    int numbytes = temp2.Length / 3 - 2; //-2 because you have to move off the FC

                    int b = 0;

                    for (int i = 0; i < numbytes; i++)  //write into the 4 bytes to work with A7 - A1
                    {
                        // Message byte n goes to wData[n + 1], leaving wData[0] for the 0 set
                        // below; reading starts at character 6, just past "FC 04 ".
                        wData[i + 1] = HexToBin(temp2.Substring(6 + b, 2)); //we start at position 7
                        b = b + 3;
                    }

                    wData[0] = 0;

                    // Unlike the pin reports, this write is tried once, and any non-zero result,
                    // 404 included, is shown in the status bar.
                    int r = devices[selecteddevice].WriteData(wData);

                    if (r != 0)
                    {
                        toolStripStatusLabel1.Text = "Write Fail: " + r.ToString();
                    }


                } //if the length has not been read, this will not happen

            } //if the macro length is too short, it just won't happen      

        }

        /// <summary>
        /// Fills the MIDI boxes from the current entry's macro: ParseMIDI picks the side, an A2
        /// prefix selects the three-byte view, and A1 F0 selects the SysEx view. The radio button
        /// is set under donttriggermidi, so its handler neither prompts nor redraws.
        /// </summary>
        private void DisplayMIDIMacro(string thismacro, int pressrelease)
        {
            //This function is for disassembling generated MIDI Macros and displaying 3 byte midi or SysEx MIDI on the interface 

            string midimacro = ParseMIDI(MyMacroTable[currentsc].macroj, pressrelease);

            if (midimacro != "")
            {
                if (midimacro.ToUpper().Substring(0, 2) == "A2")
                {
                    donttriggermidi = true;
                    rbMIDI3byte.Checked = true;
                    donttriggermidi = false;
                    ShowMIDIObjects(0);
                    // Skips the three-character A2 prefix, so "A2 90 40 7F" gives "90 40 7F".
                    txtMIDI3byte.Text = midimacro.Substring(3, 8);

                }
                else if (midimacro.ToUpper().Substring(0, 5) == "A1 F0")
                {
                    donttriggermidi = true;
                    rbMIDISysex.Checked = true;
                    donttriggermidi = false;
                    ShowMIDIObjects(1);
                    // Drops six characters of prefix and three of suffix: "A1 F0 01 02 F7" (14
                    // characters) gives Substring(6, 5), which is "01 02".
                    txtMIDISysEx.Text = midimacro.Substring(6, midimacro.Length - 6 - 3);  //-3 is for trailing the A1 F7
                }

            }
            else  //if it turns out there is no midi, blank it.
            {
                // Setting these texts raises their TextChanged handlers, but empty text adds no
                // data bytes, so neither handler writes to the table.
                txtMIDI3byte.Text = "";
                txtMIDISysEx.Text = "";
            }

        }

        /// <summary>
        /// Fires when either button of the pair changes, so it acts only on the one being checked.
        /// For a MIDI entry (1100 or 1101) it shows the press side; otherwise it empties both
        /// boxes.
        /// </summary>
        private void rbMIDIPress_CheckedChanged(object sender, EventArgs e)
        {
            //See if this is actually being set to checked. 
            if (rbMIDIPress.Checked == true)
            {
                if (MyMacroTable[currentsc].macrotype == 1100 || MyMacroTable[currentsc].macrotype == 1101) //If this is a midi button then update the midi user interface
                {
                    DisplayMIDIMacro(MyMacroTable[currentsc].macroj, 1);

                }
                else //if you are switching to press and it is not a midi macro, blank the midi elements
                {
                    txtMIDI3byte.Text = "";
                    txtMIDISysEx.Text = "";
                }

            }
        }

        /// <summary>
        /// Mirror of rbMIDIPress_CheckedChanged for the release side, with pressrelease 0.
        /// </summary>
        private void rbMIDIRelease_CheckedChanged(object sender, EventArgs e)
        {
            if (rbMIDIRelease.Checked == true)
            {
                if (MyMacroTable[currentsc].macrotype == 1100 || MyMacroTable[currentsc].macrotype == 1101) //If this is a midi button then update the midi user interface
                {
                    DisplayMIDIMacro(MyMacroTable[currentsc].macroj, 0);

                }
                else //if you are switching to release and it is not a midi macro, blank the midi elements
                {
                    txtMIDI3byte.Text = "";
                    txtMIDISysEx.Text = "";
                }
            }
        }

        /// <summary>
        /// Switching to the three-byte view when the chosen side already holds SysEx asks before
        /// replacing it. Answering No checks the SysEx button again under donttriggermidi, so its
        /// handler neither prompts nor redraws, and then returns.
        /// </summary>
        private void rbMIDI3byte_CheckedChanged(object sender, EventArgs e)
        {
            if (rbMIDI3byte.Checked == true && !donttriggermidi)
            {
                //if the radio button is checked and there is already data there one way or another, warn and get a choice between them
                if (MyMacroTable[currentsc].macrotype == 1101 || MyMacroTable[currentsc].macrotype == 1100)
                {
                    string tempmacro;

                    if (rbMIDIPress.Checked)
                    {
                        tempmacro = ParseMIDI(MyMacroTable[currentsc].macroj, 1);
                    }
                    else
                    {
                        tempmacro = ParseMIDI(MyMacroTable[currentsc].macroj, 0);
                    }

                    if (tempmacro != "")
                    {
                        // On the press side only a leading A1 counts as SysEx; on the release side
                        // any A1 in the parsed text does.
                        if (rbMIDIPress.Checked ? tempmacro.ToUpper().Substring(0, 2) == "A1" : tempmacro.ToUpper().Contains("A1")) //if this is a SysEx MIDI Macro
                        {
                            //display pop-up with choices
                            DialogResult dialogResult = MessageBox.Show("Overwrite current SysEx MIDI macro?", title, MessageBoxButtons.YesNo);

                            if (dialogResult == DialogResult.Yes)
                            {
                                // Clearing the box adds no bytes, so the table entry is replaced
                                // only once a full three-byte message is typed.
                                txtMIDI3byte.Text = ""; //this is to force a re-write into the macro table.
                            }       
                            else if (dialogResult == DialogResult.No)
                            {
                                donttriggermidi = true;
                                rbMIDISysex.Checked = true;
                                donttriggermidi = false;
                                return;
                            }                          
                            
                        }//if not, you can just continue normally.
                    }
                }
                //the default thing to happen, when the above happens to see a message to continue.
                if (rbMIDI3byte.Checked == true)
                {
                    ShowMIDIObjects(0);
                }
            }
        }

        /// <summary>
        /// Same prompt in the other direction: any A2 in the chosen side's parsed text counts as a
        /// three-byte macro.
        /// </summary>
        private void rbMIDISysex_CheckedChanged(object sender, EventArgs e)
        {
            if (rbMIDISysex.Checked == true && !donttriggermidi)
            {
                //if the radio button is checked and there is already data there one way or another, warn and get a choice between them
                if (MyMacroTable[currentsc].macrotype == 1101|| MyMacroTable[currentsc].macrotype == 1100)
                {
                    string tempmacro;

                    if (rbMIDIPress.Checked)
                    {
                        tempmacro = ParseMIDI(MyMacroTable[currentsc].macroj, 1);
                    }
                    else
                    {
                        tempmacro = ParseMIDI(MyMacroTable[currentsc].macroj, 0);
                    }

                    if (tempmacro != "")
                    {
                        if (tempmacro.ToUpper().Contains("A2")) //if this is a 3 byte MIDI Macro
                        {
                            //display pop-up with choices
                            DialogResult dialogResult = MessageBox.Show("Overwrite current 3 Byte MIDI macro?", title, MessageBoxButtons.YesNo);

                            if (dialogResult == DialogResult.Yes)
                            {
                                // An empty SysEx box frames to three bytes and writes nothing; the
                                // entry changes once a data byte is typed.
                                txtMIDISysEx.Text = ""; //this is to force a re-write into the macro table.

                            }
                            else
                            {
                                donttriggermidi = true;
                                rbMIDI3byte.Checked = true;
                                donttriggermidi = false;
                                return;
                            }
                        }//if not, you needn't see a messagebox and can just continue normally.
                    }
                }
                //the default thing to happen, when the above doesn't happen
                if (rbMIDISysex.Checked == true)
                    ShowMIDIObjects(1);
            }
        }

        /// <summary>
        /// messagetype 0 shows the three-byte box and label, and 1 shows the SysEx box with its F0
        /// and F7 labels. Each hides the other set, and any other value changes nothing.
        /// </summary>
        private void ShowMIDIObjects(int messagetype)
        {
            if (messagetype == 0) //3byte
            {
                txtMIDI3byte.Visible = true;
                lblMIDI3byte.Visible = true;

                txtMIDISysEx.Visible = false;
                lblMIDISysex.Visible = false;
                lblMIDIF0.Visible = false;
                lblMIDIF7.Visible = false;

            }
            else if (messagetype == 1) //sysex
            {
                txtMIDI3byte.Visible = false;
                lblMIDI3byte.Visible = false;

                txtMIDISysEx.Visible = true;
                lblMIDISysex.Visible = true;
                lblMIDIF0.Visible = true;
                lblMIDIF7.Visible = true;

            }
        }

        #endregion





    }





}
