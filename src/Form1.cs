/*
 * Declares the state of a Windows Forms window that implements the two PIEHid32Net handler
 * interfaces and keeps the devices it works with in a public PIEDevice array. Nested structs
 * describe device geometry and memory (COORDS_TABLE, whose modes are END_PTS entries), macro
 * entries with backlight and LCD text (MACRO_TABLE), MIDI macro entries and RGB colour entries.
 * The form holds fixed arrays of these: 17 macro and 17 coordinate slots and 200 RGB slots, all
 * created with the form. Because these are struct arrays, every slot exists from the start with
 * numbers at zero and strings and inner arrays null, so inner arrays must be allocated before they
 * are indexed. user32's RegisterDeviceNotification and UnregisterDeviceNotification are imported
 * with a matching DeviceBroadcastInterface, and a field keeps the registration handle; the
 * remaining fields are flags, counters and the window's controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TellaNor;
using static TellaNor.globalKeyboardHook;



namespace TellaNor
{
    public partial class Form1 : Form, PIEHid32Net.PIEDataHandler,
        PIEHid32Net.PIEErrorHandler

    {
        /// <summary>
        /// The static using of globalKeyboardHook lets its static members and nested types be named
        /// here without qualification; this field stays null until a hook object is assigned.
        /// </summary>
        private globalKeyboardHook gkh;

        private int interval = 0;
        private int first = 0;
        /// <summary>
        /// Public and initialised to 1, so any code that reads it before the first assignment sees
        /// 1 rather than 0.
        /// </summary>
        public int form2selection = 1;
        /// <summary>
        /// Null until an array is assigned, so indexing it before then throws
        /// NullReferenceException; because it is public, other classes index the same device
        /// objects rather than copies.
        /// </summary>
        public PIEHid32Net.PIEDevice[] devices;



        /// <summary>
        /// cbotodevice and cbotopid below are unallocated int arrays with no length fixed here;
        /// each needs its own allocation before indexing, and neither length is tied to the other.
        /// </summary>
        public int[] cbotodevice;

        private int[] cbotopid;


        const UInt32 MAX_ADDRESSES = 1024; // Max number of bytes expected to be read
        const UInt32 MAX_DEVICES = 64; // max number of devices to enumerate
        const UInt32 MAX_CID = 512;         // maximum supported key matrix addresses
        const UInt32 MAX_SC = 1024;        // maximum supported scancode addresses
        /// <summary>
        /// Largest number of entries in one macro.
        /// </summary>
        const UInt32 MAX_MACRO_LEN = 5000;  // 5000, Went from 64 to 320 max per macro, but default is max possibility, so as to not include more items in macro than is stored (320 is enough for 16 keys with shift through simple mode)
        /// <summary>
        /// Reading the trailing comment as written, the full size is 4060 + 256 = 4316.
        /// </summary>
        const UInt32 PACKED_MACROS_MAX_LEN = 4060; //256 less than the full size
        /// <summary>
        /// As a UInt32 constant it is folded in at compile time; adding it to an int variable
        /// promotes both to long, so such a sum needs an explicit cast back to int.
        /// </summary>
        const UInt32 SHIFT_OFFSET = 237;    // Offset for accepting shift keys
        const UInt32 MAX_EP = 16;   // max endpoints for P20
        private Control c;


        /// <summary>
        /// Null until a buffer is assigned; no length is set here.
        /// </summary>
        private byte[] wData;
        private int waitMsFlag;
        private bool EnumerationSuccess;
        private int enumeratedevcount;
        private bool dontenumerate;


        private bool dontchange = false;
        private bool dontchangergbint = false; //dont change flag for the intensity combo box


        private bool backlights2 = false;
        private bool backlights2rgb = false;

        private bool legacybluered = false;
        private bool lbnochange;

        private bool singlewarning;

        private bool xbloxgpioflag = false;

        private int thishnd;

        private bool dontdo;

        private bool workingoffline = false;

        private int waitFlag;

        private bool turnonkeycapture;

        /// <summary>
        /// Both lists are created with the form, so they start empty rather than null; presscnt and
        /// releasecnt are separate ints starting at 0 and are not the lists' Count values.
        /// </summary>
        List<string> hidcodespress = new List<string>();
        List<string> hidcodesrelease = new List<string>();
        private int presscnt;
        private int releasecnt;

        private bool noupdown;

        private bool nolistbox;

        private int selectedlistbox;
        private int selectedline;

        private int MaxAddressToRead;

        private bool mismatch;

        public bool hwepselected;

        private bool noresize;

        private bool changes;
        private bool blchanges;
        private bool blchangesfile;

        private string[] DevHelpFiles;

        private string devicedirectory;

        /// <summary>
        /// Point is a struct, so before any assignment this holds (0, 0) rather than null.
        /// </summary>
        private Point mouseDownLocation2;

        private int lastcid;
        private int lastscRGB;
        /// <summary>
        /// Starts at 1, while lastcid and lastscRGB start at 0.
        /// </summary>
        private int lastRGBbank = 1;


        /// <summary>
        /// These four string arrays stay null until assigned, so their lengths are set wherever
        /// they are first allocated.
        /// </summary>
        private string[] SaveLCDLine1press;
        private string[] SaveLCDLine2press;

        private string[] SaveLCDLine1release;
        private string[] SaveLCDLine2release;
        private bool rs232text1;
        private bool rs232text2;
        private bool rs232lfcr;
        private bool midi3byte;
        private bool midisysex;
        private bool donttriggermidi;
        private bool dontriggergpio;
        private bool donttriggermidiresponse;
        /// <summary>
        /// Each of these three arrays has 18 entries, indexes 0 to 17, and every entry starts null,
        /// so calling a string method on an unset entry throws NullReferenceException.
        /// </summary>
        private string[] MIDIInboundResponse = new string[18];
        private string[] MIDIInboundPayload = new string[18];
        private string[] MIDIInboundResponseMacro = new string[18];
        private int MaxAddressToReadMIDI;
        private bool GoAwayLocked;
        /// <summary>
        /// Each of the 200 elements of MyRGBTable exists from the start with every int at 0 and
        /// red, green and blue null; those three arrays must be allocated before any colour in an
        /// element is indexed.
        /// </summary>
        public struct RGB_TABLE
        {
            public int rgb_exists;
            public int cid;
            public int[] red;
            public int[] green;
            public int[] blue;
            public int channel1;
            public int channel2;
            public int channel3;
            public int channel4;
            public int channel5;
            public int channel6;
            public int channel7;
            public int channel8;
            public int channel9;
        }
        /// <summary>
        /// Holds only value types and strings, so assigning one MACRO_TABLE to another copies all
        /// of it; because strings cannot be changed in place, later edits to either copy never show
        /// in the other.
        /// </summary>
        public struct MACRO_TABLE
        {
            public ushort low_index;
            public ushort high_index;
            /// <summary>
            /// A byte holds 0 to 255; incrementing past 255 in the default unchecked context wraps
            /// to 0, so 255 + 1 reads back as 0.
            /// </summary>
            public byte num_used;
            /// <summary>
            /// Both pointers are unsigned, so end_ptr - free_ptr wraps to a large positive value
            /// instead of going negative when free_ptr is the larger, for example 10 - 12 gives
            /// 4294967294.
            /// </summary>
            public UInt32 free_ptr;
            public UInt32 end_ptr;
            public string description;
            public string macroj;
            public string macrojraw;
            public int macrotype;
            public string written;
            public int modifierstate;
            public int bank1, bank2;
            public int bank1r, bank1g, bank1b, bank2r, bank2g, bank2b;
            public string LCDline1press, LCDline2press, LCDline1release, LCDline2release;
            public int LCDSpecialFunction;
        };

        /// <summary>
        /// Made of bytes, an int and strings, so like MACRO_TABLE an assigned copy is independent
        /// of its source; flag, note and response each hold 0 to 255.
        /// </summary>
        public struct MACRO_TABLE_MIDI
        {
            public byte flag;
            public byte note;
            public byte response;
            public string macroj;
            public int macroindex;
            public string written;
        };

        /// <summary>
        /// A default instance has both line1 and line2 null.
        /// </summary>
        public struct LCD_STRUCT
        {
            public string line1;
            public string line2;
        } ;

        /// <summary>
        /// Unlike MACRO_TABLE, this struct holds arrays, so copying an element copies only the
        /// array references; writing x1[0] through the copy changes the same array the original
        /// element sees.
        /// </summary>
        public struct COORDS_TABLE
        {
            public string topleft;
            public string topright;
            public string bottomleft;
            public string bottomright;
            public int width;
            public int height;
            public int[] x1, y1, x2, y2, x2p, y2p;
            public int[] sc;
            public int[] sctocid;
            public string[] buttonnames;
            public int[] bank1, bank2, bank1rgb, bank2rgb;
            /// <summary>
            /// Three ints that are 0 in each of the 17 elements of MyCoordsTable until set.
            /// </summary>
            public int macrotablelen;
            public int sizeofeeprom;
            public int keymapstart;
            public int layer2offset;
            public int unitid;
            public int handle;
            public int maxcols;
            public int locking;
            public int keycap;
            public byte defaultep;
            public double graphiczoom;
            /// <summary>
            /// Null in every default element; it must be allocated before entries are read, and
            /// because END_PTS is a struct, reading an entry into a local gives a copy that does
            /// not write back.
            /// </summary>
            public END_PTS[] endpoints;
            public string description;
            public bool multikey, blavailable, blavailablergb;
        };

        /// <summary>
        /// One mode (USB pid) of a device and the endpoints it offers; pid 65535 marks an empty slot.
        /// </summary>
        public struct END_PTS
        {
            public int pid;
            public byte epbyte;
            public bool consumer;
            public bool absmouse;
            /// <summary>
            /// epname and epid are arrays left null in a default END_PTS, so each needs allocating
            /// before use.
            /// </summary>
            public string[] epname;
            public int[] epid;
        };

        /// <summary>
        /// Sequential layout with the Unicode charset places dbcc_size at offset 0, dbcc_devicetype
        /// at 4, dbcc_reserved at 8, dbcc_classguid at 12 and the name at 28, the order of the
        /// wide-character form of the native struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            /// <summary>
            /// ByValTStr with SizeConst 255 stores the name inline as a fixed buffer of 255 UTF-16
            /// characters, 510 bytes, rather than as a pointer; a longer string is cut to fit.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            public string dbcc_name;
        }

        /// <summary>
        /// Single-argument delegate types for a string, a Cursor and a bool; Control.Invoke accepts
        /// such a delegate and its argument and runs it on the thread that owns the control.
        /// </summary>
        delegate void SetTextCallback(string text);
        delegate void SetCursorCallback(Cursor cursor);
        delegate void SetEnabledCallback(bool enabled);
        private int pieerror;




        /// <summary>
        /// Seventeen MACRO_TABLE values, indexes 0 to 16; writing through MyMacroTable[i].field
        /// changes the element in place, but copying an element into a local and editing the local
        /// leaves the array unchanged.
        /// </summary>
        public Form1.MACRO_TABLE[] MyMacroTable = new Form1.MACRO_TABLE[17];
        /// <summary>
        /// A standalone struct value, not a reference into MyMacroTable: assigning MyMacroTable[i]
        /// here takes a full copy, so the saved copy survives later edits to the table.
        /// </summary>
        public Form1.MACRO_TABLE SaveMacroData = new Form1.MACRO_TABLE();


        /// <summary>
        /// Null until assigned and given no length here, unlike SaveMyMacroTableMIDI below, which
        /// is created with 17 entries.
        /// </summary>
        public Form1.MACRO_TABLE_MIDI[] MyMacroTableMIDI;

        public Form1.MACRO_TABLE_MIDI[] SaveMyMacroTableMIDI = new Form1.MACRO_TABLE_MIDI[17];

        /// <summary>
        /// Created with the form, so it starts empty and can be added to without a null check.
        /// </summary>
        private List<int> selectedkeys = new List<int>();

        /// <summary>
        /// Indexes run 0 to 199; an index of 200 or more throws IndexOutOfRangeException.
        /// </summary>
        public Form1.RGB_TABLE[] MyRGBTable = new Form1.RGB_TABLE[200];


        public int tbrotate;

        public int zaxiszrot;

        public int joyorientation;

        public int kvmexit;
        public bool kvmexiting;

        public bool kvmdevice;

        private bool rs232btext1;
        private bool rs232btext2;

        private bool hasrs232;

        /// <summary>
        /// Null until a button is stored, so it must be checked before its members are used.
        /// </summary>
        private RadioButton lastradiobutton;
        private int lasttargetdrawncid;

        bool midimacrostowrite;
        bool savemidimacrostowrite;

        bool cleared;

        bool LCDavailable;
        bool largekeyavailable;



        /// <summary>
        /// Seventeen COORDS_TABLE values, indexes 0 to 16; in each one the strings, the endpoints
        /// array and every coordinate and name array start null.
        /// </summary>
        public Form1.COORDS_TABLE[] MyCoordsTable = new Form1.COORDS_TABLE[17];

        /// <summary>
        /// Passed by reference to RegisterDeviceNotification, so the field order and types here
        /// decide the native layout. Size has to be set to the marshalled size before the call, and
        /// a reordered field would change what the system reads.
        /// </summary>
        public struct DeviceBroadcastInterface
        {
            public int Size;
            public int DeviceType;
            /// <summary>
            /// Private, and no member of the struct writes it, so it stays 0 in every instance.
            /// </summary>
            private int Reserved;
            public Guid ClassGuid;
            /// <summary>
            /// Offsets run Size 0, DeviceType 4, Reserved 8, ClassGuid 12, Name 28; Name is a
            /// single 2-byte short where the native struct begins its variable-length name.
            /// </summary>
            public short Name;
        }

        byte thiscombo;

        int initialendpoint;

        /// <summary>
        /// Win32 flag values: ORing the window-handle value 0 with 4 gives 4, which asks for
        /// interface arrivals and removals of every class and makes the system ignore ClassGuid.
        /// </summary>
        private const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0; //added for .net 4.0
        /// <summary>
        /// The value written into DeviceType so the system reads the struct as a device-interface
        /// filter.
        /// </summary>
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;

        /// <summary>
        /// Returns IntPtr.Zero on failure; SetLastError = true lets Marshal.GetLastWin32Error read
        /// the cause if it is called straight after.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        protected static extern IntPtr RegisterDeviceNotification(IntPtr hwnd, ref DeviceBroadcastInterface oInterface, uint nFlags);

        /// <summary>
        /// Takes a handle that RegisterDeviceNotification returned and gives false on failure, with
        /// the cause again readable through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        protected static extern bool UnregisterDeviceNotification(IntPtr hHandle);

        /// <summary>
        /// IntPtr.Zero by default, the same value registration returns on failure, so a zero here
        /// means there is no live registration to undo.
        /// </summary>
        private IntPtr deviceNotificationHandle;

        public Program program;

        private IContainer components;
        private PictureBox pictureBoxRedH;
        private PictureBox pictureBoxGrayH;
        private PictureBox pbLEDBlueOff;
        private PictureBox pictureBoxBlackH;
        private PictureBox pbLEDRedOff;
        private PictureBox pbLEDBlue;
        private PictureBox pbLEDRed;
        private PictureBox pictureBoxGrayCheck;
        private PictureBox pictureBoxBlueCheck;
        private PictureBox pictureBoxTarget;
        private ToolStrip toolStrip1;
        private ToolStripButton newtoolStripButton;
        private ToolStripButton opentoolStripButton;
        private ToolStripButton toolStripButton1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton savetoolStripButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton readtoolStripButton;
        private ToolStripLabel toolStripLabel1;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripLabel toolStripLabel2;
        /// <summary>
        /// A ToolStripComboBox reports SelectedIndex -1 while nothing is selected, so code indexing
        /// by it has to handle -1.
        /// </summary>
        private ToolStripComboBox CboLayer;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem saveasToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem readDeviceToolStripMenuItem;
        private ToolStripMenuItem writeDeviceToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem enumeratetoolStripMenuItem;
        private ToolStripMenuItem FlashtoolStripMenuItem;
        private ToolStripMenuItem convertToolStripMenuItem;
        private ToolStripMenuItem changeUnitIDToolStripMenuItem;
        private ToolStripMenuItem backlightSetupToolStripMenuItem;
        private ToolStripMenuItem fillAllKeysToolStripMenuItem;
        private ToolStripMenuItem exploreToolStripMenuItem;
        private ToolStripMenuItem duplicateModeToolStripMenuItem;
        private ToolStripMenuItem backlightingToolStripMenuItem;
        private ToolStripMenuItem largeKeySetupToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem1;
        private ToolStripMenuItem deviceSpecificHelpToolStripMenuItem;
        private ToolStripSeparator aToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        /// <summary>
        /// Public, unlike most controls in this form, so other classes can reach this combo box
        /// directly.
        /// </summary>
        public ComboBox CboDevices2;
        private Button BtnClear1;
        private Label LblInstruction;
        private GroupBox groupBox1;
        private Button BtnCancel;
        private Button BtnOK;
        private TabControl tabControl1;
        private TabPage tabKeys;
        private RichTextBox richTextBox2;
        private Label LblPreview;
        private Button BtnDelete;
        private Panel panel1;
        private RadioButton RbSimple;
        private RadioButton RbAdvanced;
        private Label label16;
        private Button BtnClear;
        private ListBox listBox3;
        private CheckBox ChkSeparation;
        private Button BtnStart;
        private ListBox listBox2;
        private CheckBox ChkRecord;
        private Button BtnTimeDelay;
        /// <summary>
        /// NumericUpDown.Value is a decimal kept between Minimum and Maximum, so it needs an
        /// explicit cast where an int is wanted.
        /// </summary>
        private NumericUpDown numUpDn;
        private Label Lblmsec;
        private CheckBox ChkRepeat;
        private Label label3;
        private RadioButton RdPress;
        private RadioButton RdRelease;
        private RichTextBox richTextBox1;
        private Label LblAdvanced;
        private TabPage tabMouse;
        private Button BtnClearMouse;
        private Label label19;
        private CheckBox ChkRepeatMouse;
        private GroupBox groupBox3;
        private TextBox TxtMouseScrollDown;
        private CheckBox ChkMouseVDown;
        private TextBox TxtMouseScrollUp;
        private CheckBox ChkMouseVUp;
        private Label label1;
        private TextBox TxtMouseDown;
        private TextBox TxtMouseUp;
        private TextBox TxtMouseRight;
        private TextBox TxtMouseLeft;
        private CheckBox ChkMouseMotionDown;
        private CheckBox ChkMouseMotionUp;
        private CheckBox ChkMouseMotionRight;
        private CheckBox ChkMouseMotionLeft;
        private GroupBox groupBox5;
        private Label label18;
        private CheckBox ChkModWin;
        private CheckBox ChkModAlt;
        private CheckBox ChkModCtrl;
        private CheckBox ChkModShift;
        private CheckBox ChkMouseDouble;
        private CheckBox ChkMouseX2;
        private CheckBox ChkMouseX1;
        private CheckBox ChkMouseButtonRight;
        private CheckBox ChkMouseButtonMiddle;
        private CheckBox ChkMouseButtonLeft;
        private TabPage tabJoy;
        private Button button2;
        private Label label20;
        private GroupBox groupBox6;
        private Label label14;
        private Label label13;
        private Label label12;
        private Label label11;
        private TextBox txtSliderabs;
        private CheckBox ChkGameAbsSlider;
        private TextBox txtZabs;
        private CheckBox ChkGameAbsZ;
        private TextBox txtZrabs;
        private CheckBox ChkGameAbsZr;
        private Label label4;
        private TextBox txtYabs;
        private Label label10;
        private TextBox txtXabs;
        private CheckBox ChkGameAbsXY;
        private GroupBox groupBox7;
        private Label label2;
        private TextBox txtZrel;
        private CheckBox ChkGameZrel;
        private Label label8;
        private TextBox txtYrel;
        private Label label9;
        private TextBox txtXrel;
        private CheckBox ChkGameXYrel;
        private Label label6;
        private GroupBox groupBox4;
        private CheckBox ChkGameNone;
        private CheckBox ChkGameHat8;
        private CheckBox ChkGameHat7;
        private CheckBox ChkGameHat6;
        private CheckBox ChkGameHat5;
        private CheckBox ChkGameHat4;
        private CheckBox ChkGameHat3;
        private CheckBox ChkGameHat2;
        private CheckBox ChkGameHat1;
        private CheckBox ChkGameRepeat;
        private GroupBox groupBox2;
        /// <summary>
        /// The ChkGame fields run from ChkGame32 down to ChkGame1, 32 fields with each number used
        /// once; the eight ChkGameHat fields above cover 1 to 8.
        /// </summary>
        private CheckBox ChkGame32;
        private CheckBox ChkGame31;
        private CheckBox ChkGame30;
        private CheckBox ChkGame29;
        private CheckBox ChkGame28;
        private CheckBox ChkGame27;
        private CheckBox ChkGame26;
        private CheckBox ChkGame25;
        private CheckBox ChkGame24;
        private CheckBox ChkGame23;
        private CheckBox ChkGame22;
        private CheckBox ChkGame21;
        private CheckBox ChkGame20;
        private CheckBox ChkGame19;
        private CheckBox ChkGame18;
        private CheckBox ChkGame17;
        private CheckBox ChkGame16;
        private CheckBox ChkGame15;
        private CheckBox ChkGame14;
        private CheckBox ChkGame13;
        private CheckBox ChkGame12;
        private CheckBox ChkGame11;
        private CheckBox ChkGame10;
        private CheckBox ChkGame9;
        private CheckBox ChkGame8;
        private CheckBox ChkGame7;
        private CheckBox ChkGame6;
        private CheckBox ChkGame5;
        private CheckBox ChkGame4;
        private CheckBox ChkGame3;
        private CheckBox ChkGame2;
        private CheckBox ChkGame1;
        private TabPage tabMedia;
        private Button BtnClearMulti;
        private Label LblRequiresMM;
        private CheckBox ChkRepeatMedia;
        private GroupBox groupBox8;
        /// <summary>
        /// Twenty-five ChkMulti fields are declared here, covering ChkMulti1 to ChkMulti25 once
        /// each, though their declaration order does not follow the numbers.
        /// </summary>
        private CheckBox ChkMulti25;
        private Label label15;
        private TextBox txtCustomMedia;
        private CheckBox ChkMulti24;
        private CheckBox ChkMulti23;
        private CheckBox ChkMulti22;
        private CheckBox ChkMulti21;
        private CheckBox ChkMulti20;
        private CheckBox ChkMulti19;
        private CheckBox ChkMulti18;
        private CheckBox ChkMulti17;
        private CheckBox ChkMulti16;
        private CheckBox ChkMulti15;
        private CheckBox ChkMulti14;
        private CheckBox ChkMulti13;
        private CheckBox ChkMulti12;
        private CheckBox ChkMulti11;
        private CheckBox ChkMulti10;
        private CheckBox ChkMulti9;
        private CheckBox ChkMulti8;
        private CheckBox ChkMulti7;
        private CheckBox ChkMulti6;
        private CheckBox ChkMulti3;
        private CheckBox ChkMulti2;
        private CheckBox ChkMulti5;
        private CheckBox ChkMulti1;
        private CheckBox ChkMulti4;
        private TabPage tabLayer;
        private GroupBox groupBox18;
        private CheckBox ChkBlocker;
        private Label label17;
        private Label label7;
        private Label label5;
        /// <summary>
        /// TxtSuperRaw and groupBox11 are public, so other classes can read or change them
        /// directly.
        /// </summary>
        public TextBox TxtSuperRaw;
        public GroupBox groupBox11;
        private TextBox TxtCustom;
        private CheckBox ChkOtherCustom;
        private Button BtnClearOther;
        private GroupBox groupBox9;
        private CheckBox ChkOtherMomentary;
        private CheckBox ChkOtherToggle;
        private TabPage tabBacklights;
        private Button BtnBacklighting;
        private Label label33;
        private Button BtnClearBack;
        private GroupBox groupBox10;
        private CheckBox ChkOtherB2Int;
        private CheckBox ChkOtherB1Int;
        private CheckBox ChkOtherBLToggle;
        private CheckBox ChkOtherB2Off;
        private CheckBox ChkOtherB2On;
        private CheckBox ChkOtherB1Off;
        private CheckBox ChkOtherB1On;
        private TabPage tabRS232;
        private CheckBox ChkNLCR;
        private GroupBox groupBox17;
        private Label label32;
        private TextBox txtRS232Bytes;
        private Label label31;
        private Label label30;
        private GroupBox groupBox16;
        private Label label28;
        private Label label29;
        private Label LblParity;
        private ComboBox CboParity;
        private Button BtnParity;
        private Label LblBaudRate;
        private ComboBox CboBaud;
        private Button BtnBaud;
        private GroupBox groupBox15;
        private Label label27;
        private TextBox txtRS232Ascii;
        private Button BtnRS232Test;
        private TabPage tabAltCodes;
        private GroupBox groupBox12;
        /// <summary>
        /// These 128 fields cover ChkAlt1 through ChkAlt128, each exactly once, but their
        /// declaration order does not follow the numbers, so code that gathers them must go by name
        /// rather than by position.
        /// </summary>
        private CheckBox ChkAlt128;
        private CheckBox ChkAlt127;
        private CheckBox ChkAlt126;
        private CheckBox ChkAlt125;
        private CheckBox ChkAlt117;
        private CheckBox ChkAlt124;
        private CheckBox ChkAlt123;
        private CheckBox ChkAlt122;
        private CheckBox ChkAlt121;
        private CheckBox ChkAlt120;
        private CheckBox ChkAlt119;
        private CheckBox ChkAlt118;
        private CheckBox ChkAlt116;
        private CheckBox ChkAlt115;
        private CheckBox ChkAlt114;
        private CheckBox ChkAlt113;
        private CheckBox ChkAlt112;
        private CheckBox ChkAlt111;
        private CheckBox ChkAlt110;
        private CheckBox ChkAlt109;
        private CheckBox ChkAlt101;
        private CheckBox ChkAlt108;
        private CheckBox ChkAlt107;
        private CheckBox ChkAlt106;
        private CheckBox ChkAlt105;
        private CheckBox ChkAlt104;
        private CheckBox ChkAlt103;
        private CheckBox ChkAlt102;
        private CheckBox ChkAlt100;
        private CheckBox ChkAlt99;
        private CheckBox ChkAlt98;
        private CheckBox ChkAlt97;
        private CheckBox ChkAlt96;
        private CheckBox ChkAlt95;
        private CheckBox ChkAlt94;
        private CheckBox ChkAlt93;
        private CheckBox ChkAlt85;
        private CheckBox ChkAlt92;
        private CheckBox ChkAlt91;
        private CheckBox ChkAlt90;
        private CheckBox ChkAlt89;
        private CheckBox ChkAlt88;
        private CheckBox ChkAlt87;
        private CheckBox ChkAlt86;
        private CheckBox ChkAlt84;
        private CheckBox ChkAlt83;
        private CheckBox ChkAlt82;
        private CheckBox ChkAlt81;
        private CheckBox ChkAlt80;
        private CheckBox ChkAlt79;
        private CheckBox ChkAlt78;
        private CheckBox ChkAlt77;
        private CheckBox ChkAlt69;
        private CheckBox ChkAlt76;
        private CheckBox ChkAlt75;
        private CheckBox ChkAlt74;
        private CheckBox ChkAlt73;
        private CheckBox ChkAlt72;
        private CheckBox ChkAlt71;
        private CheckBox ChkAlt70;
        private CheckBox ChkAlt68;
        private CheckBox ChkAlt67;
        private CheckBox ChkAlt66;
        private CheckBox ChkAlt65;
        private CheckBox ChkAlt64;
        private CheckBox ChkAlt63;
        private CheckBox ChkAlt62;
        private CheckBox ChkAlt61;
        private CheckBox ChkAlt53;
        private CheckBox ChkAlt60;
        private CheckBox ChkAlt59;
        private CheckBox ChkAlt58;
        private CheckBox ChkAlt57;
        private CheckBox ChkAlt56;
        private CheckBox ChkAlt55;
        private CheckBox ChkAlt54;
        private CheckBox ChkAlt52;
        private CheckBox ChkAlt51;
        private CheckBox ChkAlt50;
        private CheckBox ChkAlt49;
        private CheckBox ChkAlt48;
        private CheckBox ChkAlt47;
        private CheckBox ChkAlt46;
        private CheckBox ChkAlt45;
        private CheckBox ChkAlt37;
        private CheckBox ChkAlt44;
        private CheckBox ChkAlt43;
        private CheckBox ChkAlt42;
        private CheckBox ChkAlt41;
        private CheckBox ChkAlt40;
        private CheckBox ChkAlt39;
        private CheckBox ChkAlt38;
        private CheckBox ChkAlt36;
        private CheckBox ChkAlt35;
        private CheckBox ChkAlt34;
        private CheckBox ChkAlt33;
        private CheckBox ChkAlt32;
        private CheckBox ChkAlt31;
        private CheckBox ChkAlt30;
        private CheckBox ChkAlt29;
        private CheckBox ChkAlt16;
        private CheckBox ChkAlt15;
        private CheckBox ChkAlt14;
        private CheckBox ChkAlt13;
        private CheckBox ChkAlt21;
        private CheckBox ChkAlt28;
        private CheckBox ChkAlt27;
        private CheckBox ChkAlt26;
        private CheckBox ChkAlt25;
        private CheckBox ChkAlt24;
        private CheckBox ChkAlt23;
        private CheckBox ChkAlt22;
        private CheckBox ChkAlt20;
        private CheckBox ChkAlt19;
        private CheckBox ChkAlt18;
        private CheckBox ChkAlt17;
        private CheckBox ChkAlt12;
        private CheckBox ChkAlt11;
        private CheckBox ChkAlt10;
        private CheckBox ChkAlt9;
        private CheckBox ChkAlt8;
        private CheckBox ChkAlt7;
        private CheckBox ChkAlt6;
        private CheckBox ChkAlt3;
        private CheckBox ChkAlt2;
        private CheckBox ChkAlt5;
        private CheckBox ChkAlt1;
        private CheckBox ChkAlt4;
        private Label label21;
        private GroupBox groupBox13;
        private Button BtnBank2Off;
        private Button BtnBank2On;
        private Button BtnBank1Off;
        private Button BtnBank1On;
        private Button BtnBLDone;
        private Label label26;
        private Button BtnClearBLInfo;
        private Label label25;
        private Label label24;
        private Label label23;
        private Label label22;
        private Button BtnSaveBacklighting;
        /// <summary>
        /// Like numUpDn, both controls give a decimal Value that needs converting before integer
        /// use.
        /// </summary>
        private NumericUpDown numericUpDown2;
        private NumericUpDown numericUpDown1;
        private GroupBox groupBox14;
        private RadioButton RBNone;
        private RadioButton RBQuad;
        private Button button1;
        private Label lblNoDevice;
        private Label LblTest;
        /// <summary>
        /// Public, so other classes can reach this picture box directly.
        /// </summary>
        public PictureBox pictureBox1;
        private ListBox listBox1;
        /// <summary>
        /// ShowDialog on either dialog returns DialogResult.OK only when the user confirms, and
        /// FileName should be read only in that case.
        /// </summary>
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so its handler may touch controls
        /// directly, and a slow handler holds up painting and input.
        /// </summary>
        private System.Windows.Forms.Timer timer2;
        private PictureBox pictureBoxQuad;
        private PictureBox pictureBoxWide;
        private PictureBox pictureBoxTall;
        private Label LblJunk;
        private ToolTip toolTip2;
        private ToolTip toolTip1;
        private RadioButton RBRS232Press;
        private RadioButton RBRS232Release;
        private Button BtnClearRS232;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private RadioButton rdLCDRelease;
        private RadioButton rdLCDPress;
        private Label label35;
        private Label label34;
        private TextBox txtLine2;
        private TextBox txtLine1;
        private ToolStripStatusLabel toolStripStatusLabel3;
        private Label label36;
        private GroupBox groupBox20;
        private RadioButton rdLCDBackspace;
        private RadioButton rdLCDSendBuffer;
        private RadioButton rdLCDSaveToBuffer;
        private RadioButton rdLCDNone;
        private TabPage tabLCD;
        private Label label37;
        private Button btnLCDClear;
        private ToolStripMenuItem deviceInfoToolStripMenuItem;
        private TabPage tabGPIO;
        private GroupBox groupBox19;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem tsInput;
        private ToolStripMenuItem tsOutput;
        private ToolStripMenuItem tsInputD;
        private RadioButton rdLCDClearBuffer;
        private Label lblAbsY;
        private Label lblAbsX;
        private TextBox txtAbsY;
        private TextBox txtAbsX;
        private CheckBox ChkAbsoluteMouse;
        private ToolStripMenuItem absoluteMouseCalToolStripMenuItem;
        private TabPage tabMIDI;
        private Label LblRequiresMidi;
        private Button btnClearGPIO;
        private Button btnClearMIDI;
        private RadioButton rbGPIOPress;
        private RadioButton rbGPIORelease;
        private GroupBox groupBox21;
        private Button btnMIDITest;
        private RadioButton rbMIDIPress;
        private RadioButton rbMIDIRelease;
        private Label lblMIDI3byte;
        private TextBox txtMIDI3byte;
        private Label lblMIDISysex;
        private Label lblMIDIF7;
        private Label lblMIDIF0;
        private TextBox txtMIDISysEx;
        private RadioButton rbMIDISysex;
        private RadioButton rbMIDI3byte;
        private Label label39;
        private Button btnMIDIApply;
        private Label label40;
        /// <summary>
        /// cboGPIOPin and cboGPIOState report SelectedIndex -1 when nothing is chosen.
        /// </summary>
        private ComboBox cboGPIOPin;
        private Label label41;
        private ComboBox cboGPIOState;
        private Label label38;
        private ToolStripMenuItem MIDIInboundToolStripMenuItem;
        private GroupBox groupBoxMIDI;
        private ComboBox cboMIDIResponse;
        private Label label43;
        private Label lblMIDIPayload;
        private Label label42;
        private ComboBox cboMIDINote;
        private Label label46;
        private Label label45;
        private Label label44;
        private Button btnMIDICancel;
        private Button btnMIDIOK;
        private TextBox txtMIDIRaw;
        private CheckBox chkMIDIRaw;
        private Label lblMIDIList;
        private CheckBox ChkMouseClickLock;
        private Button btnTrackballSettings;
        private Button btnLegacyRGB;
        private Label lblRGBor;
        private Label lblRGBBlue;
        private Label lblRGBGreen;
        private Label lblRGBRed;
        private TextBox txtB;
        private TextBox txtG;
        private TextBox txtR;
        private Label lblRGBColor;
        private ComboBox cboColor;
        /// <summary>
        /// Setting TrackBar.Value outside Minimum to Maximum throws ArgumentOutOfRangeException.
        /// </summary>
        private TrackBar tbRGBInt;
        private PictureBox pbRGB;
        private Label lblRGBIntensity;
        private CheckBox chkTimeDelay;
        /// <summary>
        /// timer1 and toggletimer follow the same UI-thread rule as timer2, and as separate objects
        /// each keeps its own Interval and Enabled state.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer toggletimer;
        private TabPage tabRS232b;
        private Button button3;
        private GroupBox groupBox23;
        private Label lblRS232Instruction;
        private TextBox txtRS232bPress;
        private Label label50;
        private RadioButton rbAscii;
        private RadioButton rbHex;
        private RadioButton rbDec;
        private Label label48;
        private Label label47;
        private TextBox txtRS232bRelease;
        private GroupBox groupBox22;
        private Label label53;
        private Label label52;
        private Label label51;
        private Label label49;
        private ComboBox cboStopBits;
        private ComboBox cboDataBits;
        private ComboBox cboParity2;
        private ComboBox cboBaudRate2;
        private Button btnRS232Settings2;
        private PictureBox pbTallNev;
        private PictureBox pbWideNev;
        private PictureBox pbQuadNev;
        private ToolStripMenuItem enterBacklightingSetupToolStripMenuItem1;
        private ToolStripMenuItem exitBacklightingSetupToolStripMenuItem1;
        private ToolStripMenuItem enterLargeKeycapSetupToolStripMenuItem;
        private ToolStripMenuItem exitLargeKeycapSetupToolStripMenuItem;
        private Button btnJoystickSettings;
        /// <summary>
        /// The last two fields; like every control field in this form they have no initialiser and
        /// stay null until assigned, so touching one earlier throws NullReferenceException.
        /// </summary>
        private CheckBox ChkOtherLayerSBack;
        private CheckBox ChkOtherLayerTBack;
    }
}
