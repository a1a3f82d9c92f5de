/*
 * Builds the main window's starting state and gives other threads a way to update it. The
 * constructor creates a folder under the user's local application data, registers the window for
 * device-interface change notifications, and fills the macro, coordinate and colour tables with -1
 * or empty defaults. It then loads the checkbox controls into index-addressed arrays. The HID
 * callbacks either drop incoming data or, on error 307 from the selected device, switch into
 * offline mode. The Set* helpers let any thread update a control by re-running themselves on the
 * UI thread through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PIEHid32Net;
using System.Runtime.InteropServices;

namespace TellaNor
{
    public partial class Form1 : System.Windows.Forms.Form, PIEDataHandler, PIEErrorHandler
    {
        #region Private Fields

        /// <summary>
        /// Starts at -1, so no code counts as already shown until one is recorded.
        /// </summary>
        private int lastcodetd = -1;//lastcodetd = last code text display

        /// <summary>
        /// Index into devices, or -1 when nothing is selected; HandlePIEHidError reads
        /// devices[selecteddevice] only after checking for -1.
        /// </summary>
        public int selecteddevice = -1;
        /// <summary>
        /// Index into MyCoordsTable for the selected device's layout; -1 until a device type is
        /// known.
        /// </summary>
        public int devtype = -1;
        string selectedfile = "";

        private Boolean legacyfirstclick = true;
        private Boolean firsttime = true;
        private byte inputconfig1 = 15;
        private byte inputconfig2 = 63;
        private int offlinepid = -1;
        private Boolean changeit = true; //since we are changing index during load.
        private Boolean changeitchk = true; //since we are changing checks during load.
        /// <summary>
        /// Window title text kept as a public field, so other code can read it.
        /// </summary>
        public string title = "SolbeTor X-keys Basic Setup 1.0.6.3";
        /// <summary>
        /// Name of the subfolder under LocalApplicationData\SolbeTor that the constructor creates
        /// and points both file dialogs at.
        /// </summary>
        private string progdir = "X-keys Basic Setup";
        private int currentcid = -1;
        private int currentsc = -1;
        private int lastcurrentcid = -1;
        private int keymapstartMSBByte = -1;
        private int layer2offsetMSBByte = -1;
        private ListBox[] keystrokes = new ListBox[2];
        /// <summary>
        /// 256 entries, so any byte value can be used as an index without a range check.
        /// </summary>
        private byte[] scantohid = new byte[256];
        /// <summary>
        /// Inverse of scantohid; int rather than byte, so an entry can hold values outside 0 to
        /// 255.
        /// </summary>
        private int[] hidtoscan = new int[256];//reverse index.
        private string[] scantochar = new string[256];
        private string[] asciitohidmacro = new string[256];
        private int[] hidtoascii = new int[512]; // only can transfer to 128, will abort higher ones. Higher will map to windows hid keyboard though.

        /// <summary>
        /// Indexes 13 to 16 are set to null in the constructor, so any loop over this array must
        /// skip null entries.
        /// </summary>
        private CheckBox[] mousecommands = new CheckBox[18];
        private CheckBox[] gamecommands = new CheckBox[47];
        private CheckBox[] mediacommands = new CheckBox[25];
        /// <summary>
        /// Only indexes 0 to 8 and 10 to 12 are filled in the constructor; 9 and 13 to 19 stay
        /// null.
        /// </summary>
        private CheckBox[] othercommands = new CheckBox[20];
        /// <summary>
        /// Filled at indexes 1 to 128 so the index matches the checkbox number; index 0 and 129 to
        /// 255 stay null.
        /// </summary>
        private CheckBox[] altcommands = new CheckBox[256];

        private byte[] gpioconfig = new byte[11];
        private byte[] inputconfig = new byte[11];
        private byte[] xbloxgpioconfig = new byte[4];
        private byte[] xbloxinputconfig = new byte[4];
        private int[] xbloxcids = new int[4];

        private string[] altmacros = new string[128]; // not available on 16, so by default they'll be blank.
        private int lastcode = -1;
        /// <summary>
        /// 129 slots, so index 128, the highest altcommands index filled, is also in range here.
        /// </summary>
        private string[] altcodemacros = new string[129];
        private string[] gpiomacros = new string[36];

        /// <summary>
        /// -1 means no destination endpoint has been chosen.
        /// </summary>
        public int destinationep = -1;
        private int PIDlimit = 1024;//might use 1024 depending on the device, but max out at this value
        private Boolean mouseep = true;

        // settings for mouse parsing
        public int clicklockdelay = 1200;
        public int resolution = 4; // 1, 2, 3, 4
        /// <summary>
        /// Initial value for mouse locking; true until code elsewhere changes it.
        /// </summary>
        private Boolean locked = true;

        // for real time backlight display
        private int bank1intensity = -1;
        /// <summary>
        /// The bank intensity fields start at -1 so that no level counts as known before one is
        /// recorded.
        /// </summary>
        private int bank2intensity = -1;
        private int bank1intensityrgb = -1;
        /// <summary>
        /// The RGB intensity fields for both banks start at -1 as well.
        /// </summary>
        private int bank2intensityrgb = -1;

        /// <summary>
        /// Starts true.
        /// </summary>
        private bool toggleon = true;

        /// <summary>
        /// -1 until an endpoint is taken from a macro.
        /// </summary>
        private int endpointfrommacro = -1;

        /// <summary>
        /// Kept as a field because it is passed by ref to RegisterDeviceNotification in the
        /// constructor.
        /// </summary>
        private DeviceBroadcastInterface dbi = new DeviceBroadcastInterface();

        #endregion Private Fields 

        #region Methods

        /// <summary>
        /// InitializeComponent must run first: everything after it reads designer-created controls
        /// such as cboColor, the dialogs, the checkboxes and the picture boxes.
        /// </summary>
        public Form1(Program p)
        {
            // Keeps the Program reference that was passed in.
            program = p;
            InitializeComponent();
            //
            // Check if progdir exists
            //
            DirectoryInfo di;
            // Ensures LocalApplicationData\SolbeTor\progdir exists. If SolbeTor is missing, both
            // levels are created; otherwise only the progdir subfolder is created when absent.
            if (Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolbeTor")))
            {
                if (!Directory.Exists(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolbeTor"), progdir)))
                {
                    // Directory.CreateDirectory also creates any missing parent folders and does
                    // not fail if the folder already exists.
                    di = Directory.CreateDirectory(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolbeTor"), progdir));
                }
            }
            else
            {
                // Parent folder first, then the program's own subfolder inside it.
                di = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolbeTor"));
                di = Directory.CreateDirectory(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolbeTor"), progdir));
            }
            // The same path built above, reused as the starting folder of both file dialogs.
            string sFullPathToRecent = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "SolbeTor"), progdir);

            // Win32 requires the structure's size field to be set before the call; it is measured
            // from the marshalled layout, not the managed one.
            dbi.Size = Marshal.SizeOf(dbi);
            // Asks for device-interface notifications rather than volume or port ones.
            dbi.DeviceType = DBT_DEVTYP_DEVICEINTERFACE;
            // Reading this.Handle forces the window handle to be created now. With the
            // all-interface-classes flag, device arrival and removal messages for every interface
            // class are sent to this window.
            deviceNotificationHandle = RegisterDeviceNotification(this.Handle, ref dbi, DEVICE_NOTIFY_ALL_INTERFACE_CLASSES);


            FillScanHidMap();

            // DefaultExt is appended when the user types a name without an extension.
            this.openFileDialog1.DefaultExt = "txt";
            // Filter index 1 is text, 2 is backlight (.bkl) and 3 is all files; the save dialog
            // below allows text only.
            this.openFileDialog1.Filter = "txt files (*.txt)|*.txt|backlight files (*.bkl)|*.bkl|All Files (*.*)|*.*";
            this.openFileDialog1.InitialDirectory = sFullPathToRecent;

            this.saveFileDialog1.DefaultExt = "txt";
            this.saveFileDialog1.Filter = "txt files (*.txt)|*.txt";
            this.saveFileDialog1.InitialDirectory = sFullPathToRecent;

            // One colour entry per item in cboColor, so the designer must have filled that combo
            // box before this line runs.
            MyRGBTable = new RGB_TABLE[cboColor.Items.Count];
            for (int i = 0; i < cboColor.Items.Count; i++)
            {
                // Each colour entry gets ten red, green and blue slots, allocated before
                // FillRGBColorTable is called on the next step.
                MyRGBTable[i].red = new int[10];
                MyRGBTable[i].green = new int[10];
                MyRGBTable[i].blue = new int[10];
            }
            //populate RGBTable
            FillRGBColorTable();
            //now init MyMacroTable

            MyMacroTable = new MACRO_TABLE[MAX_SC];

            // Every one of the MAX_SC macro entries gets empty strings instead of null, and -1 in
            // each numeric field, so an untouched entry reads as unset.
            for (long t = 0; t < MAX_SC; t++)
            {
                MyMacroTable[t].description = "";
                MyMacroTable[t].macroj = "";
                MyMacroTable[t].macrojraw = "";
                // -1 marks "no macro type" rather than a real type number.
                MyMacroTable[t].macrotype = -1;
                MyMacroTable[t].written = "";
                MyMacroTable[t].bank1 = -1;
                MyMacroTable[t].bank2 = -1;
                MyMacroTable[t].bank1r = -1;
                MyMacroTable[t].bank1g = -1;
                MyMacroTable[t].bank1b = -1;
                MyMacroTable[t].bank2r = -1;
                MyMacroTable[t].bank2g = -1;
                MyMacroTable[t].bank2b = -1;
                MyMacroTable[t].LCDline1press = "";
                MyMacroTable[t].LCDline2press = "";
                MyMacroTable[t].LCDline1release = "";
                MyMacroTable[t].LCDline2release = "";
                // -1 here, like the bank fields above, marks no value assigned.
                MyMacroTable[t].LCDSpecialFunction = -1;
            }

            //then init coordstable wiuth defaults
            MyCoordsTable = new COORDS_TABLE[MAX_DEVICES];

            //For each device
            for (long i = 0; i < MAX_DEVICES; i++)
            {
                // Per-device arrays are sized by MAX_CID, while sctocid below is sized by MAX_SC,
                // because it is indexed from the other side.
                MyCoordsTable[i].x1 = new int[MAX_CID];
                MyCoordsTable[i].y1 = new int[MAX_CID];
                MyCoordsTable[i].x2 = new int[MAX_CID];
                MyCoordsTable[i].y2 = new int[MAX_CID];
                MyCoordsTable[i].x2p = new int[MAX_CID];
                MyCoordsTable[i].y2p = new int[MAX_CID];
                MyCoordsTable[i].sc = new int[MAX_CID];
                MyCoordsTable[i].buttonnames = new string[MAX_CID];
                MyCoordsTable[i].sctocid = new int[MAX_SC];
                // Layout and memory fields start at -1 so that a device whose layout is not loaded
                // can be told apart from one with real values.
                MyCoordsTable[i].macrotablelen = -1;
                MyCoordsTable[i].sizeofeeprom = -1;
                MyCoordsTable[i].keymapstart = -1;
                MyCoordsTable[i].layer2offset = -1;
                MyCoordsTable[i].unitid = -1;
                MyCoordsTable[i].handle = -1;
                MyCoordsTable[i].maxcols = -1;
                // Endpoint 0 is the default until a layout sets another.
                MyCoordsTable[i].defaultep = 0;
                // 1.0 means the device drawing starts at its unscaled size.
                MyCoordsTable[i].graphiczoom = 1.0;
                MyCoordsTable[i].endpoints = new END_PTS[MAX_EP];
                MyCoordsTable[i].description = "";
                MyCoordsTable[i].bank1 = new int[MAX_CID];
                MyCoordsTable[i].bank2 = new int[MAX_CID];
                MyCoordsTable[i].bank1rgb = new int[MAX_CID];
                MyCoordsTable[i].bank2rgb = new int[MAX_CID];
                MyCoordsTable[i].multikey = false;

                // -1 here, unlike the false used for multikey, so an unset locking value is not
                // mistaken for a real setting.
                MyCoordsTable[i].locking = -1;

                // Marks every position as having no coordinates, no scan code and no bank value;
                // -1 is the "empty" marker throughout.
                for (long j = 0; j < MAX_CID; j++)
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
                // Reverse map from scan code to position; -1 means no position uses that code.
                for (int i2 = 0; i2 < MAX_SC; i2++)
                {
                    MyCoordsTable[i].sctocid[i2] = -1;
                }
                // Each of the MAX_EP endpoints starts as a non-consumer, non-absolute-mouse
                // endpoint with epbyte 0.
                for (int e = 0; e < MAX_EP; e++)
                {
                    MyCoordsTable[i].endpoints[e].consumer = false;
                    MyCoordsTable[i].endpoints[e].epbyte = 0;
                    // 65535 is the largest 16-bit value, used as the initial pid for every
                    // endpoint.
                    MyCoordsTable[i].endpoints[e].pid = 65535;
                    MyCoordsTable[i].endpoints[e].absmouse = false;
                    MyCoordsTable[i].endpoints[e].epname = new string[10];
                    MyCoordsTable[i].endpoints[e].epid = new int[10];
                    // Ten name/id pairs per endpoint, with empty names and -1 ids.
                    for (int f = 0; f < 10; f++)
                    {
                        MyCoordsTable[i].endpoints[e].epname[f] = "";
                        MyCoordsTable[i].endpoints[e].epid[f] = -1;
                    }
                }
            }
            // Four LCD line arrays, one slot per macro index (MAX_SC).
            SaveLCDLine1press = new string[MAX_SC];
            SaveLCDLine2press = new string[MAX_SC];
            SaveLCDLine1release = new string[MAX_SC];
            SaveLCDLine2release = new string[MAX_SC];
            // 36-byte buffer stored in wData.
            wData = new byte[36];
            string currpath = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            // The Devices folder is looked up next to the executable, not in the app data folder
            // created above.
            devicedirectory = System.IO.Path.Combine(currpath, "Devices");

            PopulateDeviceSpecificHelp();
            // Listing index 0 and 1 lets the two keystroke lists be addressed by number.
            keystrokes[0] = listBox2;
            keystrokes[1] = listBox3; //just easier to see/edit

            mousecommands[0] = ChkMouseButtonLeft;
            mousecommands[1] = ChkMouseButtonMiddle;
            mousecommands[2] = ChkMouseButtonRight;
            mousecommands[3] = ChkMouseX1;
            mousecommands[4] = ChkMouseX2;
            mousecommands[5] = ChkMouseDouble;
            mousecommands[6] = ChkMouseMotionLeft;
            mousecommands[7] = ChkMouseMotionRight;
            mousecommands[8] = ChkMouseMotionUp;
            mousecommands[9] = ChkMouseMotionDown;
            mousecommands[10] = ChkMouseVUp;
            mousecommands[11] = ChkMouseVDown;
            mousecommands[12] = ChkAbsoluteMouse;
            // Slots 13 to 16 stay null, which keeps ChkMouseClickLock at index 17.
            mousecommands[13] = null;
            mousecommands[14] = null;
            mousecommands[15] = null;
            mousecommands[16] = null;
            mousecommands[17] = ChkMouseClickLock;

            // Position in this array follows the checkbox number: ChkGame1 is at index 0, the hat
            // switches follow from 32, and the axis modes from 40.
            gamecommands[0] = ChkGame1;
            gamecommands[1] = ChkGame2;
            gamecommands[2] = ChkGame3;
            gamecommands[3] = ChkGame4;
            gamecommands[4] = ChkGame5;
            gamecommands[5] = ChkGame6;
            gamecommands[6] = ChkGame7;
            gamecommands[7] = ChkGame8;
            gamecommands[8] = ChkGame9;
            gamecommands[9] = ChkGame10;
            gamecommands[10] = ChkGame11;
            gamecommands[11] = ChkGame12;
            gamecommands[12] = ChkGame13;
            gamecommands[13] = ChkGame14;
            gamecommands[14] = ChkGame15;
            gamecommands[15] = ChkGame16;
            gamecommands[16] = ChkGame17;
            gamecommands[17] = ChkGame18;
            gamecommands[18] = ChkGame19;
            gamecommands[19] = ChkGame20;
            gamecommands[20] = ChkGame21;
            gamecommands[21] = ChkGame22;
            gamecommands[22] = ChkGame23;
            gamecommands[23] = ChkGame24;
            gamecommands[24] = ChkGame25;
            gamecommands[25] = ChkGame26;
            gamecommands[26] = ChkGame27;
            gamecommands[27] = ChkGame28;
            gamecommands[28] = ChkGame29;
            gamecommands[29] = ChkGame30;
            gamecommands[30] = ChkGame31;
            gamecommands[31] = ChkGame32;
            gamecommands[32] = ChkGameHat1;
            gamecommands[33] = ChkGameHat2;
            gamecommands[34] = ChkGameHat3;
            gamecommands[35] = ChkGameHat4;
            gamecommands[36] = ChkGameHat5;
            gamecommands[37] = ChkGameHat6;
            gamecommands[38] = ChkGameHat7;
            gamecommands[39] = ChkGameHat8;
            gamecommands[40] = ChkGameNone;
            gamecommands[41] = ChkGameXYrel;
            gamecommands[42] = ChkGameZrel;
            gamecommands[43] = ChkGameAbsXY;
            gamecommands[44] = ChkGameAbsZr;
            gamecommands[45] = ChkGameAbsZ;
            gamecommands[46] = ChkGameAbsSlider;

            // ChkMultiN is stored at index N-1.
            mediacommands[0] = ChkMulti1;
            mediacommands[1] = ChkMulti2;
            mediacommands[2] = ChkMulti3;
            mediacommands[3] = ChkMulti4;
            mediacommands[4] = ChkMulti5;
            mediacommands[5] = ChkMulti6;
            mediacommands[6] = ChkMulti7;
            mediacommands[7] = ChkMulti8;
            mediacommands[8] = ChkMulti9;
            mediacommands[9] = ChkMulti10;
            mediacommands[10] = ChkMulti11;
            mediacommands[11] = ChkMulti12;
            mediacommands[12] = ChkMulti13;
            mediacommands[13] = ChkMulti14;
            mediacommands[14] = ChkMulti15;
            mediacommands[15] = ChkMulti16;
            mediacommands[16] = ChkMulti17;
            mediacommands[17] = ChkMulti18;
            mediacommands[18] = ChkMulti19;
            mediacommands[19] = ChkMulti20;
            mediacommands[20] = ChkMulti21;
            mediacommands[21] = ChkMulti22;
            mediacommands[22] = ChkMulti23;
            mediacommands[23] = ChkMulti24;
            mediacommands[24] = ChkMulti25;

            // Index order here is fixed, so code that reads a command by index finds the same
            // checkbox each time.
            othercommands[0] = ChkOtherToggle;
            othercommands[1] = ChkOtherMomentary;
            othercommands[2] = ChkOtherBLToggle;
            othercommands[3] = ChkOtherB1On;
            othercommands[4] = ChkOtherB1Off;
            othercommands[5] = ChkOtherB2On;
            othercommands[6] = ChkOtherB2Off;
            othercommands[7] = ChkOtherB1Int;
            othercommands[8] = ChkOtherB2Int;

            // no macros assigned to othercommands[9]. It is not used, will leave it for future use.

            othercommands[10] = ChkBlocker;
            // Filling starts again at index 10 after the gap at 9.
            othercommands[11] = ChkOtherLayerTBack;
            othercommands[12] = ChkOtherLayerSBack;

            // Filling starts at 1, not 0, so that ChkAltN sits at index N.
            altcommands[1] = ChkAlt1;
            altcommands[2] = ChkAlt2;
            altcommands[3] = ChkAlt3;
            altcommands[4] = ChkAlt4;
            altcommands[5] = ChkAlt5;
            altcommands[6] = ChkAlt6;
            altcommands[7] = ChkAlt7;
            altcommands[8] = ChkAlt8;
            altcommands[9] = ChkAlt9;
            altcommands[10] = ChkAlt10;
            altcommands[11] = ChkAlt11;
            altcommands[12] = ChkAlt12;
            altcommands[13] = ChkAlt13;
            altcommands[14] = ChkAlt14;
            altcommands[15] = ChkAlt15;
            altcommands[16] = ChkAlt16;
            altcommands[17] = ChkAlt17;
            altcommands[18] = ChkAlt18;
            altcommands[19] = ChkAlt19;
            altcommands[20] = ChkAlt20;
            altcommands[21] = ChkAlt21;
            altcommands[22] = ChkAlt22;
            altcommands[23] = ChkAlt23;
            altcommands[24] = ChkAlt24;
            altcommands[25] = ChkAlt25;
            altcommands[26] = ChkAlt26;
            altcommands[27] = ChkAlt27;
            altcommands[28] = ChkAlt28;
            altcommands[29] = ChkAlt29;
            altcommands[30] = ChkAlt30;
            altcommands[31] = ChkAlt31;
            altcommands[32] = ChkAlt32;
            altcommands[33] = ChkAlt33;
            altcommands[34] = ChkAlt34;
            altcommands[35] = ChkAlt35;
            altcommands[36] = ChkAlt36;
            altcommands[37] = ChkAlt37;
            altcommands[38] = ChkAlt38;
            altcommands[39] = ChkAlt39;
            altcommands[40] = ChkAlt40;
            altcommands[41] = ChkAlt41;
            altcommands[42] = ChkAlt42;
            altcommands[43] = ChkAlt43;
            altcommands[44] = ChkAlt44;
            altcommands[45] = ChkAlt45;
            altcommands[46] = ChkAlt46;
            altcommands[47] = ChkAlt47;
            altcommands[48] = ChkAlt48;
            altcommands[49] = ChkAlt49;
            altcommands[50] = ChkAlt50;
            altcommands[51] = ChkAlt51;
            altcommands[52] = ChkAlt52;
            altcommands[53] = ChkAlt53;
            altcommands[54] = ChkAlt54;
            altcommands[55] = ChkAlt55;
            altcommands[56] = ChkAlt56;
            altcommands[57] = ChkAlt57;
            altcommands[58] = ChkAlt58;
            altcommands[59] = ChkAlt59;
            altcommands[60] = ChkAlt60;
            altcommands[61] = ChkAlt61;
            altcommands[62] = ChkAlt62;
            altcommands[63] = ChkAlt63;
            altcommands[64] = ChkAlt64;
            altcommands[65] = ChkAlt65;
            altcommands[66] = ChkAlt66;
            altcommands[67] = ChkAlt67;
            altcommands[68] = ChkAlt68;
            altcommands[69] = ChkAlt69;
            altcommands[70] = ChkAlt70;
            altcommands[71] = ChkAlt71;
            altcommands[72] = ChkAlt72;
            altcommands[73] = ChkAlt73;
            altcommands[74] = ChkAlt74;
            altcommands[75] = ChkAlt75;
            altcommands[76] = ChkAlt76;
            altcommands[77] = ChkAlt77;
            altcommands[78] = ChkAlt78;
            altcommands[79] = ChkAlt79;
            altcommands[80] = ChkAlt80;
            altcommands[81] = ChkAlt81;
            altcommands[82] = ChkAlt82;
            altcommands[83] = ChkAlt83;
            altcommands[84] = ChkAlt84;
            altcommands[85] = ChkAlt85;
            altcommands[86] = ChkAlt86;
            altcommands[87] = ChkAlt87;
            altcommands[88] = ChkAlt88;
            altcommands[89] = ChkAlt89;
            altcommands[90] = ChkAlt90;
            altcommands[91] = ChkAlt91;
            altcommands[92] = ChkAlt92;
            altcommands[93] = ChkAlt93;
            altcommands[94] = ChkAlt94;
            altcommands[95] = ChkAlt95;
            altcommands[96] = ChkAlt96;
            altcommands[97] = ChkAlt97;
            altcommands[98] = ChkAlt98;
            altcommands[99] = ChkAlt99;
            altcommands[100] = ChkAlt100;
            altcommands[101] = ChkAlt101;
            altcommands[102] = ChkAlt102;
            altcommands[103] = ChkAlt103;
            altcommands[104] = ChkAlt104;
            altcommands[105] = ChkAlt105;
            altcommands[106] = ChkAlt106;
            altcommands[107] = ChkAlt107;
            altcommands[108] = ChkAlt108;
            altcommands[109] = ChkAlt109;
            altcommands[110] = ChkAlt110;
            altcommands[111] = ChkAlt111;
            altcommands[112] = ChkAlt112;
            altcommands[113] = ChkAlt113;
            altcommands[114] = ChkAlt114;
            altcommands[115] = ChkAlt115;
            altcommands[116] = ChkAlt116;
            altcommands[117] = ChkAlt117;
            altcommands[118] = ChkAlt118;
            altcommands[119] = ChkAlt119;
            altcommands[120] = ChkAlt120;
            altcommands[121] = ChkAlt121;
            altcommands[122] = ChkAlt122;
            altcommands[123] = ChkAlt123;
            altcommands[124] = ChkAlt124;
            altcommands[125] = ChkAlt125;
            altcommands[126] = ChkAlt126;
            altcommands[127] = ChkAlt127;
            altcommands[128] = ChkAlt128;

            // Press and release HID code lists, plus the list of selected keys, all start empty.
            hidcodespress = new  System.Collections.Generic.List<string>();
            hidcodesrelease = new System.Collections.Generic.List<string>();
            selectedkeys = new System.Collections.Generic.List<int>();
            // Making these picture boxes children of pictureBox1 means their Location is measured
            // from pictureBox1's corner and they are drawn on top of it.
            pictureBoxTarget.Parent = pictureBox1;
            pictureBoxBlueCheck.Parent = pictureBox1;
            pictureBoxGrayCheck.Parent = pictureBox1;

            // Setting SelectedIndex raises SelectedIndexChanged for any handler attached to
            // CboLayer, so that handler runs during construction.
            this.CboLayer.SelectedIndex = 0;
            // rbAscii is recorded as the last radio button chosen.
            lastradiobutton = rbAscii;
        }

        /// <summary>
        /// Required by PIEDataHandler. Each report passed in is ignored, so nothing here touches
        /// shared state.
        /// </summary>
        public void HandlePIEHidData(byte[] data, PIEDevice sourceDevice, int error)
        {
            // The data and error arguments are dropped.
            return; // don't need to do much if anytyhing but no error, data can be processed later.
        }

        /// <summary>
        /// Required by PIEErrorHandler. It stores every error code in pieerror, but acts only on
        /// 307.
        /// </summary>
        public void HandlePIEHidError(PIEDevice sourceDevice, int error)
        {
            pieerror = error;
            if (error == 307)
            {
                // With no device selected, the 307 is only shown on the status strip.
                if (selecteddevice != -1)
                {
                    //offline mode saving
                    if (sourceDevice == devices[selecteddevice])
                    {
                        // The Pid is saved before the work continues offline, so the device can be
                        // identified later.
                        offlinepid = devices[selecteddevice].Pid;
                        System.Media.SystemSounds.Beep.Play();
                        // Relies on devtype being a valid MyCoordsTable index whenever
                        // selecteddevice is set. A -1 here would throw IndexOutOfRangeException.
                        // The label helpers are used because this callback may come from a thread
                        // other than the UI thread.
                        SetTextToolStrip("Device: " + MyCoordsTable[devtype].description + " | " + MyCoordsTable[devtype].unitid + " (offline)");
                        // Set after the label update, so the flag turns on only once the offline
                        // message has been shown.
                        workingoffline = true;

                        SetToolStrip("Working offline");
                    }
                }
                else
                {
                    // Only reached for error 307 with no device selected; other codes get no
                    // message here.
                    SetToolStrip("Error: " + error);
                }
            }
        }

        #endregion Methods 

        /// <summary>
        /// ToolStripLabel has no InvokeRequired of its own, so the check goes through toolStrip1.
        /// Off the UI thread, the method calls itself again through Invoke; that second call finds
        /// InvokeRequired false and sets the text.
        /// </summary>
        private void SetTextToolStrip(string text)
        {
            // InvokeRequired required compares the thread ID of the calling thread to the thread 
            // ID of the creating thread.
            // If these threads are different, it returns true.

            if (toolStrip1.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetTextToolStrip);
                // Invoke waits until the UI thread has run the call, so the caller resumes only
                // after the label has changed.
                this.Invoke(d, new object[] { text });
            }
            else
            {
                toolStripLabel1.Text = text;
            }

        }
        /// <summary>
        /// Same marshalling pattern as SetTextToolStrip, but it checks and sets the Text of c.
        /// </summary>
        private void SetText(string text)
        {
            // InvokeRequired required compares the thread ID of the calling thread to the thread 
            // ID of the creating thread.
            // If these threads are different, it returns true.

            if (c.InvokeRequired)
            {
                // The delegate wraps this same method, so the second call runs on the UI thread
                // and takes the else branch.
                SetTextCallback d = new SetTextCallback(SetText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                c.Text = text;
            }

        }

        /// <summary>
        /// Appends a line to listBox1 from any thread.
        /// </summary>
        private void SetListBox(string text)
        {
            // InvokeRequired required compares the thread ID of the calling thread to the thread 
            // ID of the creating thread.
            // If these threads are different, it returns true.

            if (listBox1.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetListBox);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                listBox1.Items.Add(text);
                // Selecting the item just added scrolls the list to the newest line. Count - 1 is
                // never -1 because an item was added first; this also raises SelectedIndexChanged.
                listBox1.SelectedIndex = listBox1.Items.Count - 1;
            }
        }

       

        /// <summary>
        /// The check goes through statusStrip1 because the status label has no InvokeRequired; the
        /// text goes to toolStripStatusLabel1.
        /// </summary>
        private void SetToolStrip(string text)
        {
            // InvokeRequired required compares the thread ID of the calling thread to the thread 
            // ID of the creating thread.
            // If these threads are different, it returns true.

            if (statusStrip1.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetToolStrip);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                toolStripStatusLabel1.Text = text;
            }

        }

        /// <summary>
        /// Sets the Cursor of c from any thread, through a SetCursorCallback that matches this
        /// signature.
        /// </summary>
        private void SetCursor(Cursor cursor)
        {
            // InvokeRequired required compares the thread ID of the calling thread to the thread 
            // ID of the creating thread.
            // If these threads are different, it returns true.

            if (c.InvokeRequired)
            {
                // The cursor object is passed boxed in the argument array and unboxed into the
                // parameter on the UI thread.
                SetCursorCallback d = new SetCursorCallback(SetCursor);
                this.Invoke(d, new object[] { cursor });
            }
            else
            {
                c.Cursor = cursor;
            }

        }

        /// <summary>
        /// Enables or disables c from any thread, using the same re-invoke pattern.
        /// </summary>
        private void SetEnabled(Boolean enabled)
        {
            // InvokeRequired required compares the thread ID of the calling thread to the thread 
            // ID of the creating thread.
            // If these threads are different, it returns true.

            if (c.InvokeRequired)
            {
                // SetEnabledCallback must match this method's single Boolean parameter, or the
                // delegate construction fails to compile.
                SetEnabledCallback d = new SetEnabledCallback(SetEnabled);
                this.Invoke(d, new object[] { enabled });
            }
            else
            {
                c.Enabled = enabled;
            }

        }
    }
}
