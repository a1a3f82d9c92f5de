/*
 * Reads a device's XML definition file into one slot of MyCoordsTable, then reshapes the main form
 * to match that device. ReadXMLFile gets the file path from the PID and parses the file twice:
 * once as an XElement tree for backlights, modes, endpoints, buttons and descriptor offsets, and
 * once with an XmlReader for the Device element's attributes. The filled slot sets form-wide
 * fields such as backlights2, hasrs232, LCDavailable and gpiomacros. The PID and the number of
 * modes read decide which tab pages, menu items and controls are shown. For PID 0x5B0,
 * LoadMIDIMacros fills the inbound MIDI response lists and resets both MIDI macro tables.
 */
namespace TellaNor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;

    using PIEHid32Net;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Security.Cryptography;


    public partial class Form1 : PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Returns deviceindex on success and -1 when no definition file matches the PID. On the -1
        /// path only devtype and xbloxgpioflag have been reset. deviceindex is used directly as the
        /// MyCoordsTable slot, so it must be a valid index into that table.
        /// </summary>
        public int ReadXMLFile(int pid, int deviceindex, int handle)
        {
            // Both fields are form-wide. Resetting them first keeps a device without GPIO Pin
            // buttons from inheriting the previous device's GPIO flag, and devtype stays -1 unless
            // working offline.
            devtype = -1;
            xbloxgpioflag = false;

            string thedevicesxml;
            thedevicesxml = GetConfigPathFromDevFolder(pid);

            // An empty path from GetConfigPathFromDevFolder means no definition file was found,
            // and the method returns before touching the table or the form.
            if(thedevicesxml == "")
            {
                return (-1);
            }

            int tempindex = deviceindex;
            MyCoordsTable[tempindex].handle = handle;
            // Offline there is no open device handle, so the handle is overwritten with -1 and
            // devtype takes the slot index instead of staying -1.
            if (workingoffline)
            {
                MyCoordsTable[tempindex].handle = -1;
                devtype = deviceindex;
            }    

            // The whole file is loaded as an XElement tree here; the Device attributes are read
            // further down by a separate XmlReader over the same path.
            XElement root = XElement.Load(thedevicesxml);

            bool hasbacklights;

            // The backlight menu item and tab start disabled and are re-enabled below only when at
            // least one backlight control byte is found.
            backlightingToolStripMenuItem.Enabled = false;
            tabBacklights.Enabled = false;

            hasbacklights = false;

            // ------------------------------------------------------------------------
            // Get backlight CIDs originally
            // ------------------------------------------------------------------------
            // Outputs in the order encountered in the XML file

            foreach (XElement c in (from c in root.Elements("Output").Elements("SetBacklightP3") select c))
            {
                foreach (XElement d in (from d in c.Elements("ControlBytes").Elements("ControlByte") select d))
                {
                    // Every ControlByte except the one named State counts as a backlight entry.
                    // Its CID minus 10000 picks the slot: above 1000 it goes to bank2 at cid-1000,
                    // otherwise to bank1 at cid. For example, CID 11005 gives 1005 and lands in
                    // bank2[5], CID 10012 gives 12 and lands in bank1[12], and a result of exactly
                    // 1000 goes to bank1[1000].
                    if (d.Attribute("Name").Value != "State")
                    {
                        int cid, value;
                        hasbacklights = true;
                        cid = Convert.ToInt32(d.Attribute("CID").Value) - 10000;
                        value = Convert.ToInt32(d.Attribute("Value").Value);

                        // Split backlights two buttons, can probably be removed

                        if (cid > 1000)
                        {                                   // Arbitrarily separate backlights and buttons
                            MyCoordsTable[tempindex].bank2[cid - 1000] = value;
                        }
                        else
                        {
                            MyCoordsTable[tempindex].bank1[cid] = value;
                        }
                    }
                }
            }

            // backlights2 is true when any SetBacklightP3 element held a non-State control byte;
            // hasbacklights is then cleared and reused for the RGB pass.
            backlights2 = hasbacklights;

            hasbacklights = false;
            foreach (XElement c in (from c in root.Elements("Output").Elements("SetBacklightRGB") select c))
            {
                foreach (XElement d in (from d in c.Elements("ControlBytes").Elements("ControlByte") select d))
                {
                    // In the RGB pass only control bytes whose Name contains Button count. They
                    // fill bank1rgb and bank2rgb with the same 10000 offset and 1000 split as the
                    // first pass.
                    if (d.Attribute("Name").Value.Contains("Button"))
                    {
                        int cid, value;
                        hasbacklights = true;
                        cid = Convert.ToInt32(d.Attribute("CID").Value) - 10000;
                        value = Convert.ToInt32(d.Attribute("Value").Value);

                        // Split backlights two buttons, can probably be removed

                        if (cid > 1000)
                        {                                   // Arbitrarily separate backlights and buttons
                            MyCoordsTable[tempindex].bank2rgb[cid - 1000] = value;
                        }
                        else
                        {
                            MyCoordsTable[tempindex].bank1rgb[cid] = value;
                        }
                    }
                }
            }


            backlights2rgb = hasbacklights;
            // The flags are copied into the slot so each device entry keeps its own backlight
            // availability next to the form-wide fields.
            MyCoordsTable[tempindex].blavailable = backlights2;
            MyCoordsTable[tempindex].blavailablergb = backlights2rgb;


            // RGB backlighting takes precedence. When both kinds exist, the RGB group box layout
            // is chosen and legacybluered is cleared. Only a device with plain backlights alone
            // gets SetLEDGroupbox(false). With neither kind, the menu item and tab stay disabled
            // from the reset above.
            if (MyCoordsTable[tempindex].blavailablergb)
            {
                backlightingToolStripMenuItem.Enabled = true;
                tabBacklights.Enabled = true;

                legacybluered = false;
                btnLegacyRGB.Text = "Use Legacy Backlighting";
                SetLEDGroupbox(true);
                legacybluered = false;
            }
            else if (MyCoordsTable[tempindex].blavailable)
            {
                backlightingToolStripMenuItem.Enabled = true;
                tabBacklights.Enabled = true;
                SetLEDGroupbox(false);
            }


            // ------------------------------------------------------------------------
            // Get the unit endpoints. Largely retained because of the PID for Xblox 
            // devices but could probably be removed as well. PID auto-assigned if found.
            // ------------------------------------------------------------------------

            for (int i = 0; i < MAX_EP; i++)
            {
                // Every endpoint slot is reset before the modes are read. PID 65535 marks a slot
                // as unused, and both the sort and the count further down rely on that. Each slot
                // holds up to ten endpoint names and IDs, and -1 marks an empty ID.
                MyCoordsTable[tempindex].endpoints[i].pid = 65535;
                MyCoordsTable[tempindex].endpoints[i].epbyte = 0x00;
                MyCoordsTable[tempindex].endpoints[i].consumer = false ;
                MyCoordsTable[tempindex].endpoints[i].absmouse = false;

                for (int j = 0; j < 10; j++)
                {
                    MyCoordsTable[tempindex].endpoints[i].epname[j] = "";
                    MyCoordsTable[tempindex].endpoints[i].epid[j] = -1;
                }
            }


            // Get the description   

            XmlReader reader = XmlReader.Create(thedevicesxml);
            // Scans forward to the first node named Device and reads its attributes. Both branches
            // break, so any later Device node is ignored. Convert.ToInt32 on a missing
            // MemoryCapacity attribute yields 0.
            while (reader.Read())
            {
                if ((reader.Name == "Device"))
                {
                    MyCoordsTable[tempindex].sizeofeeprom = Convert.ToInt32(reader.GetAttribute("MemoryCapacity"));
                    MyCoordsTable[tempindex].description = reader.GetAttribute("Name");
                    string lockflag;

                    lockflag = reader.GetAttribute("MultiKey");
                    // multikey, largekeyavailable and the large-key menu item are cleared first
                    // and set only when MultiKey reads true in any letter case.
                    MyCoordsTable[tempindex].multikey = false;

                    largeKeySetupToolStripMenuItem.Enabled = false;
                    largekeyavailable = false;


                    if (lockflag.ToLower() == "true")
                    {
                        MyCoordsTable[tempindex].multikey = true;

                        largeKeySetupToolStripMenuItem.Enabled = true;
                        largekeyavailable = true;
                    }
                    // Locking defaults to -1 and KeyCap to 0 when the attribute is absent.
                    MyCoordsTable[tempindex].locking = -1;
                    lockflag = reader.GetAttribute("Locking");
                    if (lockflag != null)
                    {
                        MyCoordsTable[tempindex].locking = Convert.ToInt32(lockflag);
                    }

                    MyCoordsTable[tempindex].keycap = 0;
                    lockflag = reader.GetAttribute("KeyCap");
                    if (lockflag == null)
                    {
                        break;
                    }
                    MyCoordsTable[tempindex].keycap = Convert.ToInt32(lockflag);
                    break;
                }
            }
            reader.Close();

            var modes = from c in root.Elements("Modes").Elements("Mode") select c;

            int count = 0;
            // Each Mode fills the next endpoint slot in file order with its PID. Slots are indexed
            // by count and names by count2, so the file must hold at most MAX_EP modes and at most
            // ten endpoints per mode.
            foreach (XElement c in modes)
            {
                MyCoordsTable[tempindex].endpoints[count].pid = Convert.ToInt32(c.Attribute("PID").Value);

                var endpoints = from d in c.Elements("Endpoints").Elements("Endpoint") select d;
                int count2 = 0;
                foreach (XElement d in endpoints)
                {
                    int epid = Convert.ToInt32(d.Attribute("ID").Value);
                    MyCoordsTable[tempindex].endpoints[count].epid[count2] = epid;

                    // Endpoint IDs are folded into the epbyte bit mask: ID 1 sets 0x01, ID 3 sets
                    // 0x02, ID 2 sets 0x04, ID 6 sets 0x08 and ID 7 sets 0x10. ID 5 only sets the
                    // consumer flag, and other IDs are kept in epid and epname without touching
                    // the mask. A mode with endpoints 1, 3 and 5 ends with epbyte 0x03 and
                    // consumer true.
                    switch (epid)
                    {
                        case 1:
                            MyCoordsTable[tempindex].endpoints[count].epbyte |= 0x01;
                            break;
                        case 2:
                            MyCoordsTable[tempindex].endpoints[count].epbyte |= 0x04;
                            break;
                        case 3:
                            MyCoordsTable[tempindex].endpoints[count].epbyte |= 0x02;
                            break;
                        case 5:
                            MyCoordsTable[tempindex].endpoints[count].consumer = true;
                            break;
                        case 6:
                            MyCoordsTable[tempindex].endpoints[count].epbyte |= 0x08;
                            break;
                        case 7:
                            MyCoordsTable[tempindex].endpoints[count].epbyte |= 0x10;
                            break;
                    }

                    string epname = d.Attribute("Name").Value;
                    MyCoordsTable[tempindex].endpoints[count].epname[count2] = epname;
                    count2++;

                    // absmouse is set only when the endpoint Name is exactly Mouse (a); it later
                    // decides whether the absolute mouse controls are shown.
                    if(epname == "Mouse (a)")
                    {
                        MyCoordsTable[tempindex].endpoints[count].absmouse = true;
                    }

                }
                count++;
            }



            // ------------------------------------------------------------------------
            // Get the descriptor information
            // ------------------------------------------------------------------------

            foreach (XElement c in (from c in root.Elements("Input").Elements("GeneralData") select c))
            {
                count = 0;
                int button, bit, button_bit, sidebyte = 0;

                var buttons1 = from d in c.Elements("Buttons").Elements("Button") select d;

                // The first pass finds the lowest Byte among all buttons except ProgSwitch,
                // starting from 99 so any real byte number replaces it. It also stores the CIDs,
                // minus 1000, of the first four buttons whose Name contains GPIO Pin into
                // xbloxcids, and raises xbloxgpioflag for any such button.
                count = 99;
                int count1 = 0;
                foreach (XElement d in buttons1)
                {
                    if (d.Attribute("Name").Value != "ProgSwitch")
                    {
                        sidebyte = Convert.ToInt32(d.Attribute("Byte").Value);
                        if (sidebyte < count)
                        {
                            count = sidebyte;
                        }
                    }

                    if(d.Attribute("Name").Value.Contains("GPIO Pin"))
                    {
                        xbloxgpioflag = true;
                        if(count1 < 4)
                        {
                            xbloxcids[count1] = Convert.ToInt32(d.Attribute("CID").Value) - 1000;
                            count1++;
                        }                
                    }


                }

                sidebyte = count;

                Debug.WriteLine("buttons");
                foreach (XElement d in buttons1)
                {
                    if (d.Attribute("Name").Value != "ProgSwitch")
                    {
                        // The second pass turns Byte and Bit into a bit position counted from the
                        // lowest byte: button_bit = 8 * (Byte - lowest) + Bit. With a lowest Byte
                        // of 3, a button at Byte 5, Bit 2 gets 8 * 2 + 2 = 18.
                        button = Convert.ToInt32(d.Attribute("Byte").Value) - sidebyte;                                             
                        bit = Convert.ToInt32(d.Attribute("Bit").Value);
                        button_bit = 8 * button + bit;

                        int idbit = Convert.ToInt32(d.Attribute("CID").Value) - 1000;

                        // sc maps a CID minus 1000 to its bit position, and sctocid maps the
                        // position back, so the two arrays must be written together.
                        MyCoordsTable[tempindex].sc[idbit] = button_bit;
                        MyCoordsTable[tempindex].sctocid[button_bit] = idbit;

                        // Corner coordinates come from x1, y1, x2 and y2; x2p and y2p start as
                        // copies of x2 and y2.
                        MyCoordsTable[tempindex].x1[idbit] = Convert.ToInt32(d.Attribute("x1").Value);
                        MyCoordsTable[tempindex].y1[idbit] = Convert.ToInt32(d.Attribute("y1").Value);
                        MyCoordsTable[tempindex].x2[idbit] = Convert.ToInt32(d.Attribute("x2").Value);
                        MyCoordsTable[tempindex].y2[idbit] = Convert.ToInt32(d.Attribute("y2").Value);
                        MyCoordsTable[tempindex].x2p[idbit] = Convert.ToInt32(d.Attribute("x2").Value);
                        MyCoordsTable[tempindex].y2p[idbit] = Convert.ToInt32(d.Attribute("y2").Value);

                        MyCoordsTable[tempindex].buttonnames[idbit] = d.Attribute("Name").Value;

                    }
                    count++;

                }

            }

            foreach (XElement c in (from c in root.Elements("Input").Elements("Descriptor") select c))
            {
                foreach (XElement d in (from d in c.Elements("DescriptorDatas").Elements("DescriptorData") select d))
                {
                    // Only the Byte attributes of the entries named MSBKeymapstart and
                    // MSBLayer2Offset are kept. If the file lacks one, that field keeps its
                    // previous value.
                    if (d.Attribute("Name").Value == "MSBKeymapstart")
                    {
                        keymapstartMSBByte = Convert.ToInt32(d.Attribute("Byte").Value);
                    }

                    if (d.Attribute("Name").Value == "MSBLayer2Offset")
                    {
                        layer2offsetMSBByte = Convert.ToInt32(d.Attribute("Byte").Value);
                    }
                }
            }

            // Sorting by PID pushes the unused 65535 slots to the end and orders the real modes by
            // ascending PID. From here on, slot indexes no longer follow file order.
            Array.Sort(MyCoordsTable[tempindex].endpoints, delegate (END_PTS x, END_PTS y)
            {
                return x.pid.CompareTo(y.pid);
            });

            count = 0;
            // count becomes the number of modes actually read, which the RS-232 test below
            // compares against 4.
            for (int i = 0; i < MAX_EP; i++)
            {
                if (MyCoordsTable[tempindex].endpoints[i].pid != 65535)                /* Find how many there are */
                {
                    count++;
                }
            }

            // Find default consumer endpoint

            for (int i = 0; i < MAX_EP; i++)
            {
                // The default endpoint is the first sorted slot that is a consumer endpoint and
                // has both 0x01 and 0x02 set, that is, it carries endpoint IDs 1 and 3. If no slot
                // qualifies, defaultep keeps whatever value it already had.
                if (MyCoordsTable[tempindex].endpoints[i].consumer && (MyCoordsTable[tempindex].endpoints[i].epbyte & 0x03) == 0x03)
                {
                    MyCoordsTable[tempindex].defaultep = (byte)i;
                    break;
                }
            }

            // Quick fix for XBloxFFB, not included
            if ((MyCoordsTable[tempindex].endpoints[0].pid == 210) && (MyCoordsTable[tempindex].endpoints[6].pid == 1476))
            {
                // The check uses sorted slots 0 and 6, so it matches only when 210 is the lowest
                // PID and 1476 is the seventh.
                MyCoordsTable[tempindex].defaultep = 3;
            }

            if(workingoffline)
            {
                // Offline, layer2offset gets the fixed value 208; online it is not touched here.
                MyCoordsTable[tempindex].layer2offset = 208;
            }

            // ------------------------------------------------------------------------
            // 2020-06-30 common code for all RS232, with exceptions
            // 2022-03-03 addressed error when a para device went into RS-232 mode
            // ------------------------------------------------------------------------

            if (pid == 1257 || pid == 1258 || pid == 1259 || pid == 1260)
            {
                // Tab pages are added or removed behind IndexOfKey checks, so loading another
                // device never adds a page twice or removes one that is absent. Add appends at the
                // end, so a re-added page moves to the last position.
                if ((tabControl1).TabPages.IndexOfKey("tabRS232") == -1)
                {
                    (tabControl1).TabPages.Add(tabRS232);
                }
            }
            else
            {
                if ((tabControl1).TabPages.IndexOfKey("tabRS232") != -1)
                {
                    (tabControl1).TabPages.Remove(tabRS232);
                }
            }


            // hasrs232 is reset on each call. It ends up true only when more than four modes were
            // read and the PID is in neither exclusion list.
            hasrs232 = false;

            if (count > 4)      // If there is more than four endpoints, then there's RS-232
            {
                hasrs232 = true;

                if (pid == 1471 || pid == 1472 || pid == 1473 || pid == 1474 || pid == 1475 || pid == 1476 || pid == 210)
                {
                    hasrs232 = false;
                }

                if (pid == 1597 || pid == 1598 || pid == 1599 || pid == 1600 || pid == 1601 || pid == 1602 || pid == 1603)
                {
                    hasrs232 = false;
                }

                // XBlox FFB PID 1471 1472 1473 1474 1475 1476 xb10
                //               210
            }

            if (hasrs232)
            {
                if ((tabControl1).TabPages.IndexOfKey("tabRS232b") == -1)
                {
                    (tabControl1).TabPages.Add(tabRS232b);
                }
            }
            else
            {
                if ((tabControl1).TabPages.IndexOfKey("tabRS232b") != -1)
                {
                    (tabControl1).TabPages.Remove(tabRS232b);
                }
            }

            // ------------------------------------------------------------------------
            // Show or hide tabs as needed
            // ------------------------------------------------------------------------

            if (pid == 0x547 || pid == 0x548 || pid == 0x549 || pid == 0x54A || pid == 0x5B0)
            {
                // For these five PIDs the GPIO tab is shown and all 36 gpiomacros entries are
                // filled. They form three blocks of twelve, at indexes 0-11, 12-23 and 24-35, and
                // the blocks differ only in their final byte.
                if ((tabControl1).TabPages.IndexOfKey("tabGPIO") == -1)
                {
                    (tabControl1).TabPages.Add(tabGPIO);
                }


                gpiomacros[0] = "05 00 FC 03 B5 01 01";
                gpiomacros[1] = "05 00 FC 03 B5 02 01";
                gpiomacros[2] = "05 00 FC 03 B5 03 01";
                gpiomacros[3] = "05 00 FC 03 B5 04 01";
                gpiomacros[4] = "05 00 FC 03 B5 05 01";
                gpiomacros[5] = "05 00 FC 03 B5 06 01";
                gpiomacros[6] = "05 00 FC 03 B5 07 01";
                gpiomacros[7] = "05 00 FC 03 B5 08 01";
                gpiomacros[8] = "05 00 FC 03 B5 0B 01";
                gpiomacros[9] = "05 00 FC 03 B5 0C 01";
                gpiomacros[10] = "05 00 FC 03 B5 0D 01";
                gpiomacros[11] = "05 00 FC 03 B5 0E 01";
                gpiomacros[12] = "05 00 FC 03 B5 01 00";
                gpiomacros[13] = "05 00 FC 03 B5 02 00";
                gpiomacros[14] = "05 00 FC 03 B5 03 00";
                gpiomacros[15] = "05 00 FC 03 B5 04 00";
                gpiomacros[16] = "05 00 FC 03 B5 05 00";
                gpiomacros[17] = "05 00 FC 03 B5 06 00";
                gpiomacros[18] = "05 00 FC 03 B5 07 00";
                gpiomacros[19] = "05 00 FC 03 B5 08 00";
                gpiomacros[20] = "05 00 FC 03 B5 0B 00";
                gpiomacros[21] = "05 00 FC 03 B5 0C 00";
                gpiomacros[22] = "05 00 FC 03 B5 0D 00";
                gpiomacros[23] = "05 00 FC 03 B5 0E 00";
                gpiomacros[24] = "05 00 FC 03 B5 01 02";
                gpiomacros[25] = "05 00 FC 03 B5 02 02";
                gpiomacros[26] = "05 00 FC 03 B5 03 02";
                gpiomacros[27] = "05 00 FC 03 B5 04 02";
                gpiomacros[28] = "05 00 FC 03 B5 05 02";
                gpiomacros[29] = "05 00 FC 03 B5 06 02";
                gpiomacros[30] = "05 00 FC 03 B5 07 02";
                gpiomacros[31] = "05 00 FC 03 B5 08 02";
                gpiomacros[32] = "05 00 FC 03 B5 0B 02";
                gpiomacros[33] = "05 00 FC 03 B5 0C 02";
                gpiomacros[34] = "05 00 FC 03 B5 0D 02";
                gpiomacros[35] = "05 00 FC 03 B5 0E 02";

                if (pid == 0x5B0)
                {
                    // PID 0x5B0 then replaces the pin list with 8 to 12 and the state list with
                    // Off and On. The other four PIDs keep whatever items the combo boxes already
                    // hold.
                    cboGPIOPin.Items.Clear();
                    for (int i = 0; i < 5; i++)
                    {
                        cboGPIOPin.Items.Add((8 + i).ToString());
                    }

                    cboGPIOState.Items.Clear();
                    cboGPIOState.Items.Add("Off");
                    cboGPIOState.Items.Add("On");
                }
            }
            else if (xbloxgpioflag)
            {
                // Any other device with GPIO Pin buttons also gets the GPIO tab, with pins 0 to 3
                // and a third Flash state. Only indexes 0-3, 12-15 and 24-27 of gpiomacros get
                // strings; the rest are emptied so entries from a previous device do not remain.
                if ((tabControl1).TabPages.IndexOfKey("tabGPIO") == -1)
                {
                    (tabControl1).TabPages.Add(tabGPIO);
                }

                Debug.WriteLine("xbloxgpioflag 2");


                cboGPIOPin.Items.Clear();
                for (int i = 0; i < 4; i++)
                {
                    cboGPIOPin.Items.Add(i.ToString());
                }

                cboGPIOState.Items.Clear();
                cboGPIOState.Items.Add("Off");
                cboGPIOState.Items.Add("On");
                cboGPIOState.Items.Add("Flash");

                gpiomacros[0] = "05 00 FC 03 B3 00 01";
                gpiomacros[1] = "05 00 FC 03 B3 01 01";
                gpiomacros[2] = "05 00 FC 03 B3 02 01";
                gpiomacros[3] = "05 00 FC 03 B3 03 01";
                gpiomacros[4] = "";
                gpiomacros[5] = "";
                gpiomacros[6] = "";
                gpiomacros[7] = "";
                gpiomacros[8] = "";
                gpiomacros[9] = "";
                gpiomacros[10] = "";
                gpiomacros[11] = "";
                gpiomacros[12] = "05 00 FC 03 B3 00 00";
                gpiomacros[13] = "05 00 FC 03 B3 01 00";
                gpiomacros[14] = "05 00 FC 03 B3 02 00";
                gpiomacros[15] = "05 00 FC 03 B3 03 00";
                gpiomacros[16] = "";
                gpiomacros[17] = "";
                gpiomacros[18] = "";
                gpiomacros[19] = "";
                gpiomacros[20] = "";
                gpiomacros[21] = "";
                gpiomacros[22] = "";
                gpiomacros[23] = "";
                gpiomacros[24] = "05 00 FC 03 B3 00 02";
                gpiomacros[25] = "05 00 FC 03 B3 01 02";
                gpiomacros[26] = "05 00 FC 03 B3 02 02";
                gpiomacros[27] = "05 00 FC 03 B3 03 02";
                gpiomacros[28] = "";
                gpiomacros[29] = "";
                gpiomacros[30] = "";
                gpiomacros[31] = "";
                gpiomacros[32] = "";
                gpiomacros[33] = "";
                gpiomacros[34] = "";
                gpiomacros[35] = "";
            }
            else
            {
                // Without GPIO the tab is removed, but gpiomacros and the GPIO combo boxes are
                // left as they were.
                if ((tabControl1).TabPages.IndexOfKey("tabGPIO") != -1)
                {
                    (tabControl1).TabPages.Remove(tabGPIO);
                }
            }

            // PIDs 1488-1494 and 1449-1453 show the click-lock checkbox and trackball button, and
            // pack the mouse button checkboxes 19 pixels apart so the extra box fits. All other
            // PIDs hide them and restore 23-pixel spacing. ChkMouseClickLock.Visible records which
            // layout is in place, so positions are recomputed only when the layout changes.
            if ((pid > 1487 && pid < 1495) || (pid > 1448 && pid < 1454))
            {
                if (ChkMouseClickLock.Visible == false)
                {
                    ChkMouseButtonMiddle.Top = ChkMouseButtonLeft.Top + 19;
                    ChkMouseButtonRight.Top = ChkMouseButtonMiddle.Top + 19;
                    ChkMouseX1.Top = ChkMouseButtonRight.Top + 19;
                    ChkMouseX2.Top = ChkMouseX1.Top + 19;
                    ChkMouseDouble.Top = ChkMouseX2.Top + 19;
                    ChkMouseClickLock.Top = ChkMouseDouble.Top + 19;
                    ChkMouseClickLock.Left = ChkMouseButtonLeft.Left;
                    ChkMouseClickLock.Visible = true;
                    btnTrackballSettings.Visible = true;
                }
            }
            else
            {
                if (ChkMouseClickLock.Visible == true)
                {
                    ChkMouseClickLock.Visible = false;
                    btnTrackballSettings.Visible = false;

                    ChkMouseButtonMiddle.Top = ChkMouseButtonLeft.Top + 23;
                    ChkMouseButtonRight.Top = ChkMouseButtonMiddle.Top + 23;
                    ChkMouseX1.Top = ChkMouseButtonRight.Top + 23;
                    ChkMouseX2.Top = ChkMouseX1.Top + 23;
                    ChkMouseDouble.Top = ChkMouseX2.Top + 23;
                }
            }
 
            // ------------------------------------------------------------------------
            // Joystick settings
            // ------------------------------------------------------------------------

            if ((pid > 1605 && pid < 1614))
            {
                // The joystick settings button is shown only for PIDs 1606 to 1613.
                btnJoystickSettings.Visible = true;
            }
            else
            {
                btnJoystickSettings.Visible = false;
            }

            // The MIDI inbound menu item is hidden first and shown again only for PID 0x5B0, which
            // also gets the MIDI tab and its inbound macros.
            MIDIInboundToolStripMenuItem.Visible = false;

            if (pid == 0x5B0)           // Change to array when more are available
            {
                if ((tabControl1).TabPages.IndexOfKey("tabMIDI") == -1)
                {
                    (tabControl1).TabPages.Add(tabMIDI);
                }

                LoadMIDIMacros(pid);

                MIDIInboundToolStripMenuItem.Visible = true;
            }
            else
            {
                if ((tabControl1).TabPages.IndexOfKey("tabMIDI") != -1)
                {
                    (tabControl1).TabPages.Remove(tabMIDI);
                }
            }

            if(pid > 0x523 && pid < 0x52B)
            {
                // PIDs 0x524 to 0x52A get the LCD tab and set LCDavailable; every other PID clears
                // it and drops the tab.
                LCDavailable = true;
                if ((tabControl1).TabPages.IndexOfKey("tabLCD") == -1)
                {
                    (tabControl1).TabPages.Add(tabLCD);
                }
            }
            else
            {
                LCDavailable = false;
                if ((tabControl1).TabPages.IndexOfKey("tabLCD") != -1)
                {
                    (tabControl1).TabPages.Remove(tabLCD);
                }
            }

            // The absolute mouse controls are hidden first and shown if any endpoint slot has
            // absmouse set. Unused slots were reset to false above, so only a real Mouse (a)
            // endpoint turns them on.
            ChkAbsoluteMouse.Visible = false;
            lblAbsX.Visible = false;
            lblAbsY.Visible = false;
            txtAbsX.Visible = false;
            txtAbsY.Visible = false;

            int epv = MyCoordsTable[tempindex].endpoints.Count();

            for (int i = 0; i < epv; i++)
            {
                if (MyCoordsTable[tempindex].endpoints[i].absmouse)
                {
                    ChkAbsoluteMouse.Visible = true;
                    lblAbsX.Visible = true;
                    lblAbsY.Visible = true;
                    txtAbsX.Visible = true;
                    txtAbsY.Visible = true;
                }
            }

            // The slot index is returned unchanged as the success value.
            return (deviceindex);
        }


        /// <summary>
        /// Load the proper array with inbound MIDI message strings
        /// </summary>
        /// <param name="pid">0x5B0</param>
        private void LoadMIDIMacros(int pid)
        {
            // inboundcount stays 0 for any other PID, so the response list ends up empty and the
            // three inbound arrays are neither created nor read.
            int inboundcount = 0;
            if (pid == 0x5B0)
            {
                // The arrays have room for ten responses but only the first eight are filled.
                // Entries 8 and 9 stay empty and are not added to the combo box, because
                // inboundcount is 8.
                MIDIInboundResponse = new string[10];
                MIDIInboundPayload = new string[10];
                MIDIInboundResponseMacro = new string[10];

                for (int i = 0; i < 10; i++)
                {
                    MIDIInboundResponse[i] = "";
                    MIDIInboundPayload[i] = "";
                    MIDIInboundResponseMacro[i] = "";
                }

                // The three arrays are parallel: one index gives the response label, the help text
                // for its payload and the macro string sent for it. Index 0 has an empty macro.
                MIDIInboundResponse[0] = "No Response/Clear";
                MIDIInboundResponse[1] = "Green LED Off/On/Flash";
                MIDIInboundResponse[2] = "Red LED Off/On/Flash";
                MIDIInboundResponse[3] = "Clear All Motors";
                MIDIInboundResponse[4] = "DC Motor 1 On/Off (direction=0)";
                MIDIInboundResponse[5] = "DC Motor 1 Coast";
                MIDIInboundResponse[6] = "Stepper B On (power=7F, direction=0, pattern=0, steps=infinity)";
                MIDIInboundResponse[7] = "Stepper B Off";


                MIDIInboundPayload[0] = "-";
                MIDIInboundPayload[1] = "State:\n00=Off\n01=On\n02=Flash";
                MIDIInboundPayload[2] = "State:\n00=Off\n01=On\n02=Flash";
                MIDIInboundPayload[3] = "no payload";
                MIDIInboundPayload[4] = "Power:\n00-7F\n00=Off";
                MIDIInboundPayload[5] = "Power:\n01-7F";
                MIDIInboundPayload[6] = "Step Time:\n00-7F";
                MIDIInboundPayload[7] = "no payload";


                MIDIInboundResponseMacro[0] = "";
                MIDIInboundResponseMacro[1] = "07 00 FC 05 80 03 B3 06 00";                                    // Green 
                MIDIInboundResponseMacro[2] = "07 00 FC 05 80 03 B3 07 00";                                    // Red
                MIDIInboundResponseMacro[3] = "03 00 FC 01 A0";
                MIDIInboundResponseMacro[4] = "08 00 FC 06 80 03 AE 01 7F 00";
                MIDIInboundResponseMacro[5] = "08 00 FC 06 80 03 AE 01 7F 02";
                MIDIInboundResponseMacro[6] = "0D 00 FC 0B 80 04 AF 02 00 7F 7F 00 00 00 00";
                MIDIInboundResponseMacro[7] = "0B 00 FC 09 AF 02 00 00 00 00 00 00 01";

                inboundcount = 8;
            }

            cboMIDINote.Items.Clear();
            cboMIDIResponse.Items.Clear();

            // The note list always gets all 128 values, 0 to 127, each formatted by BinToHex,
            // whatever the PID.
            for (int i = 0; i < 128; i++)
            {
                cboMIDINote.Items.Add(BinToHex((byte)i));

            }
            for (int i = 0; i < inboundcount; i++)
            {
                cboMIDIResponse.Items.Add(MIDIInboundResponse[i]);
            }

            // Both MIDI macro tables are replaced by fresh 256-entry arrays, which drops any MIDI
            // macros held for a previous device. Every entry in the working and saved copies
            // starts with empty strings and macroindex -1.
            MyMacroTableMIDI = new MACRO_TABLE_MIDI[256];
            SaveMyMacroTableMIDI = new MACRO_TABLE_MIDI[256];

            for (int i = 0; i < 256; i++)
            {
                MyMacroTableMIDI[i].macroj = "";
                MyMacroTableMIDI[i].macroindex = -1;
                MyMacroTableMIDI[i].written = "";

                SaveMyMacroTableMIDI[i].macroj = "";
                SaveMyMacroTableMIDI[i].macroindex = -1;

                SaveMyMacroTableMIDI[i].written = "";
            }
        }
    }
}
