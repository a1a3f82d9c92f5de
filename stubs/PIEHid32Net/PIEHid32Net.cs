// Stand-in for the unit's USB HID library: it simulates the units instead of talking to hardware.
// TELLANOR_SIM_PIDS lists the units' pids (comma-separated, decimal or 0x-hex); none = no unit.
// TELLANOR_SIM_STATE names a file that keeps each unit's memory and state between runs, one line
// per unit: "unit=<index>:<pid listed> pid=<current pid> <name>=<hex bytes> ..." (trailing zero
// bytes left out). Without it the state lives in this process only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace PIEHid32Net
{
    public interface PIEDataHandler { void HandlePIEHidData(byte[] data, PIEDevice sourceDevice, int error); }
    public interface PIEErrorHandler { void HandlePIEHidError(PIEDevice sourceDevice, int error); }

    // One simulated unit: the pid of its current mode and named byte arrays (memory, LEDs, settings).
    class SimUnit
    {
        public string Key;
        public int Pid;
        public Dictionary<string, byte[]> S = new Dictionary<string, byte[]>();

        public byte[] A(string name, int size)
        {
            if (!S.TryGetValue(name, out byte[] a) || a.Length < size)
            {
                byte[] b = new byte[size];
                if (a != null) a.CopyTo(b, 0);
                S[name] = a = b;
            }
            return a;
        }
    }

    public class PIEDevice
    {
        static readonly Dictionary<string, SimUnit> units = new Dictionary<string, SimUnit>();
        static readonly int[] bauds = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        static string StateFile => Environment.GetEnvironmentVariable("TELLANOR_SIM_STATE");

        readonly SimUnit unit;
        readonly Queue<byte[]> replies = new Queue<byte[]>();
        PIEErrorHandler errorHandler;

        public int Pid { get; }
        public int HidUsagePage { get; }
        public int HidUsage { get; }
        public int WriteLength => 36;
        public int ReadLength => 36;
        public int Version => 1;
        public string ProductString { get; }
        public string SerialNumberString { get; }
        public bool callNever { get; set; }
        public bool suppressDuplicateReports { get; set; }

        PIEDevice(SimUnit u)
        {
            unit = u;
            Pid = u.Pid;
            XElement mode = Modes(Pid)?.First(m => (int)m.Attribute("PID") == Pid);
            // A mode without a PI Consumer endpoint (ID 5) has no configurable interface: keyboard usage only.
            bool kvm = Pid == 1362 || (mode != null && !mode.Elements("Endpoints").Elements("Endpoint").Any(e => (string)e.Attribute("ID") == "5"));
            HidUsagePage = kvm ? 1 : 0x0C;
            HidUsage = kvm ? 6 : 1;
            ProductString = kvm ? "Simulated KVM unit" : "Simulated unit";
            SerialNumberString = string.Concat(u.A("sn", 6).Select(b => b.ToString("00")));
        }

        public static PIEDevice[] EnumeratePIE()
        {
            Load();
            var found = new List<PIEDevice>();
            string[] pids = (Environment.GetEnvironmentVariable("TELLANOR_SIM_PIDS") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < pids.Length; i++)
            {
                string s = pids[i].Trim().ToLower();
                int pid = s.StartsWith("0x") ? Convert.ToInt32(s.Substring(2), 16) : int.Parse(s);
                string key = i + ":" + pid;
                if (!units.TryGetValue(key, out SimUnit u))
                {
                    // A new unit: unit id = its index, serial from pid and index, settings at their defaults.
                    units[key] = u = new SimUnit { Key = key, Pid = pid };
                    u.S["uid"] = new[] { (byte)i };
                    u.S["sn"] = new byte[] { (byte)(pid / 100 % 100), (byte)(pid % 100), 0, 0, 0, (byte)(i + 1) };
                    u.S["rs"] = new byte[] { 4, 2, 8, 2 };    // 9600, no parity, 8 data bits, 1 stop bit
                    u.S["baud"] = new byte[] { 3 };           // legacy RS232: 9600
                    u.S["res"] = new byte[] { 4 };            // trackball resolution
                    u.S["clk"] = new byte[] { 0xB0, 0x04 };   // click-lock delay 1200
                }
                found.Add(new PIEDevice(u));
            }
            Save();
            return found.ToArray();
        }

        public int SetupInterface() { replies.Clear(); return 0; }
        public void CloseInterface() { replies.Clear(); }
        public int SetErrorCallback(PIEErrorHandler handler) { errorHandler = handler; return 0; }

        public int BlockingReadData(ref byte[] data, int maxtime)
        {
            if (replies.Count == 0) return 304;
            byte[] r = replies.Dequeue();
            Array.Copy(r, data, Math.Min(r.Length, data.Length));
            return 0;
        }

        public int WriteData(byte[] w)
        {
            SimUnit u = unit;
            byte[] r = Reply(w[1]);
            bool gpio = Pid >= 1351 && Pid <= 1354, gpio5 = Pid == 1456, answer = false, changed = true;
            // GPIO+MIDI unit: 0xA1-0xA7 (but 0xA6, its GPIO configuration) carry a MIDI out message (Form1.PinsAxesAndMIDI.cs MIDI test).
            if (gpio5 && w[1] >= 0xA1 && w[1] <= 0xA7 && w[1] != 0xA6) { Set(u, "midiout", w, 1, 4); Save(); return 0; }
            switch (w[1])
            {
                case 0xD6: r = Descriptor(); answer = true; break;
                case 0xBF:  // memory read: chunks covering [start, end) exactly
                    replies.Clear();
                    byte[] mem = u.A("mem", 65536);
                    int end = w[4] | w[5] << 8;
                    for (int a = w[2] | w[3] << 8, p; a < end; a += p)
                    {
                        r = Reply(0xBF);
                        p = Math.Min(ReadLength - 6, end - a);
                        r[3] = (byte)p; r[4] = (byte)a; r[5] = (byte)(a >> 8);
                        Array.Copy(mem, a, r, 6, p);
                        replies.Enqueue(r);
                    }
                    return 0;
                case 0xBC:  // memory write: 32 bytes at the address
                    int at = w[2] | w[3] << 8;
                    byte[] m = u.A("mem", 65536);
                    Array.Copy(w, 4, m, at, Math.Min(w.Length - 4, m.Length - at));
                    break;
                case 0xE4: Set(u, "e4", w, 2, 2); break;   // end of macro data
                case 0xE5: Set(u, "e5", w, 2, 2); break;   // end of MIDI data
                case 0xB5: u.A("led", 256)[w[2]] = w[3]; break;
                case 0xBB: Set(u, "int", w, 2, 2); break;
                case 0xA4: Set(u, "rgbint", w, 2, 2); break;
                case 0xA5: Array.Copy(w, 4, u.A("rgb", 1536), w[2] * 6 + (w[3] & 1) * 3, 3); break;
                case 0xA7: Array.Copy(u.A("rgb", 1536), w[2] * 6, r, 4, 6); Array.Copy(u.A("rgbint", 2), 0, r, 14, 2); answer = true; break;
                case 0xC7:  // save backlights as default
                    foreach (string k in new[] { "led", "bank", "int", "rgb", "rgbint" })
                        if (u.S.ContainsKey(k)) u.S["d" + k] = (byte[])u.S[k].Clone();
                    break;
                case 0xB3: u.A("ind", 8)[w[2] & 7] = w[3]; break;
                case 0x9F: Array.Copy(u.A("sn", 6), 0, r, 3, 6); answer = true; break;
                case 0x8D: Array.Copy(u.A("rs", 4), 0, r, 3, 4); answer = true; break;
                case 0x8C: Set(u, "rs", w, 2, 4); break;  // RS232b settings write (opcode chosen for btnRS232Settings2_Click)
                case 0xD9: if (w[2] < bauds.Length) u.S["baud"] = new[] { w[2] }; else changed = false; break;
                case 0xDB: Set(u, "par", w, 2, 1); break;
                case 0xD1: Set(u, "tx", w, 3, Math.Min(w[2], w.Length - 3)); break;
                case 0xCE: Set(u, "lcd" + w[2], w, 4, w.Length - 4); break;
                case 0xA8: Set(u, "res", w, 2, 1); break;
                case 0x95: Set(u, "twist", w, 2, 1); break;
                case 0x97: Set(u, "orient", w, 2, 1); break;
                case 0x93: Set(u, "xgpio", w, 2, 2); break;
                case 0xA0: if (gpio) Set(u, "gpio", w, 2, 4); else changed = false; break;
                case 0xA1:  // GPIO units: configuration read; trackballs: rotation
                    if (gpio) { Array.Copy(u.A("gpio", 4), 0, r, 6, 4); answer = true; changed = false; }
                    else Set(u, "rot", w, 2, 1);
                    break;
                case 0xA2: if (!gpio) Set(u, "clk", w, 2, 2); else changed = false; break;
                case 0xB6:  // GPIO+MIDI unit: configuration read; others: backlight bank on/off
                    if (gpio5) { Array.Copy(u.A("gpio", 4), 0, r, 6, 2); answer = true; changed = false; }
                    else u.A("bank", 2)[w[2] & 1] = w[3];
                    break;
                case 0xA6:  // GPIO+MIDI unit: configuration write; others: a bank's RGB colour for every LED
                    if (gpio5) Set(u, "gpio", w, 2, 2);
                    else for (int i = 0; i < 256; i++) Array.Copy(w, 3, u.A("rgb", 1536), i * 6 + (w[2] & 1) * 3, 3);
                    break;
                case 0xCC:  // endpoint change: the unit takes the mode with this index in its definition (sorted by pid)
                    List<XElement> modes = Modes(u.Pid);
                    if (modes != null && w[2] < modes.Count) { u.Pid = (int)modes[w[2]].Attribute("PID"); Arrived(u.Pid); }
                    break;
                default: changed = false; break;
            }
            if (answer) { replies.Clear(); replies.Enqueue(r); changed = false; }
            if (changed) Save();
            return 0;
        }

        byte[] Reply(byte op)
        {
            byte[] r = new byte[ReadLength];
            r[1] = unit.A("uid", 1)[0];
            r[2] = op;
            return r;
        }

        // 0xD6: keymap start 0, layer-2 offset 80, 4096 bytes (variable size on the MIDI unit), firmware 40.
        byte[] Descriptor()
        {
            SimUnit u = unit;
            int pid = Pid, size = 4096;
            byte[] d = Reply(0xD6);
            d[4] = 0;
            d[5] = 80;
            Put16(d, 6, pid == 0x5B0 ? 0xFFFF : size);
            d[8] = 9;
            d[11] = 40;
            Put16(d, 15, size);                        // highest address to read; the MIDI area follows it
            if (pid == 0x5B0) Put16(d, 17, 2 * size);  // end of the MIDI area
            d[19] = u.A("xgpio", 2)[0];
            d[20] = u.A("xgpio", 2)[1];
            if (pid >= 1257 && pid <= 1260)
            {
                d[26] = (byte)Math.Round(231000.0 / bauds[u.A("baud", 1)[0]]);
                d[28] = u.A("par", 1)[0];
            }
            if ((pid >= 0x5D0 && pid <= 0x5D6) || (pid >= 0x5A9 && pid <= 0x5AD))
            {
                d[31] = u.A("res", 1)[0];
                d[32] = u.A("rot", 1)[0];
                Array.Copy(u.A("clk", 2), 0, d, 33, 2);
            }
            if (pid >= 0x646 && pid <= 0x64D)
            {
                d[22] = u.A("orient", 1)[0];
                d[35] = u.A("twist", 1)[0];
            }
            else d[ReadLength - 1] = u.A("lock", 1)[0];  // lock state: high nibble F = locked
            return d;
        }

        // The unit re-attaches in its new mode. Windows then sends WM_DEVICECHANGE (DBT_DEVICEARRIVAL with a
        // DEV_BROADCAST_DEVICEINTERFACE) to the program's window; Mono has no such message, so it is queued here.
        static void Arrived(int pid)
        {
            IntPtr lp = Marshal.AllocHGlobal(538);  // size, type, reserved, class guid, 255-char path
            Marshal.Copy(new byte[538], 0, lp, 538);
            Marshal.WriteInt32(lp, 0, 538);
            Marshal.WriteInt32(lp, 4, 5);  // DBT_DEVTYP_DEVICEINTERFACE
            byte[] path = Encoding.Unicode.GetBytes(@"\\?\USB#VID_05F3&PID_" + pid.ToString("X4") + "#sim");
            Marshal.Copy(path, 0, lp + 28, path.Length);
            MethodInfo wndproc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.BeginInvoke((Action)(() => wndproc.Invoke(f, new object[] { Message.Create(f.Handle, 0x219, (IntPtr)0x8000, lp) })));
        }

        static void Put16(byte[] d, int i, int v) { d[i] = (byte)v; d[i + 1] = (byte)(v >> 8); }

        static void Set(SimUnit u, string name, byte[] w, int from, int count)
        {
            byte[] a = new byte[count];
            Array.Copy(w, from, a, 0, count);
            u.S[name] = a;
        }

        // The unit's modes: those of the device definition (Devices folder beside the exe) listing this pid, sorted by pid.
        static List<XElement> Modes(int pid)
        {
            string dir = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Devices");
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*.xml", SearchOption.AllDirectories))
                {
                    List<XElement> modes = XElement.Load(f).Elements("Modes").Elements("Mode").OrderBy(m => (int)m.Attribute("PID")).ToList();
                    if (modes.Any(m => (int)m.Attribute("PID") == pid)) return modes;
                }
            return null;
        }

        static void Load()
        {
            if (StateFile == null) return;
            units.Clear();  // with a state file, the file is the store
            if (!File.Exists(StateFile)) return;
            foreach (string line in File.ReadAllLines(StateFile))
            {
                var u = new SimUnit();
                foreach (string[] kv in line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split('=')))
                {
                    if (kv[0] == "unit") u.Key = kv[1];
                    else if (kv[0] == "pid") u.Pid = int.Parse(kv[1]);
                    else u.S[kv[0]] = Enumerable.Range(0, kv[1].Length / 2).Select(i => Convert.ToByte(kv[1].Substring(2 * i, 2), 16)).ToArray();
                }
                if (u.Key != null) units[u.Key] = u;
            }
        }

        static void Save()
        {
            if (StateFile == null) return;
            File.WriteAllLines(StateFile, units.Values.Select(u => "unit=" + u.Key + " pid=" + u.Pid + string.Concat(u.S.Select(kv =>
                " " + kv.Key + "=" + BitConverter.ToString(kv.Value, 0, Array.FindLastIndex(kv.Value, b => b != 0) + 1).Replace("-", "")))));
        }
    }
}
