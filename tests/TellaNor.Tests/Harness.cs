using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TellaNor.Tests
{
    /// <summary>
    /// Starts the program as Program.Main builds it, on one UI thread shared by all tests, and answers
    /// the modal boxes it opens: each box seen is recorded, then closed with the next queued answer.
    /// </summary>
    public sealed class App
    {
        static Thread ui;
        static readonly AutoResetEvent ready = new AutoResetEvent(false);
        static Action job;
        static App current;
        static Exception failure;
        static readonly AutoResetEvent done = new AutoResetEvent(false);

        public Program Program;
        public Form1 Form => Program.form1;
        public readonly List<string> Seen = new List<string>();
        public readonly Queue<Action<Form>> Answers = new Queue<Action<Form>>();
        System.Windows.Forms.Timer closer;

        /// <summary>Runs body on the UI thread and rethrows what it throws.</summary>
        public static void Run(Action body)
        {
            if (ui == null)
            {
                ui = new Thread(() => { while (true) { ready.WaitOne(); try { job(); failure = null; } catch (Exception e) { failure = e; } current?.Close(); done.Set(); } });
                ui.IsBackground = true;
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
            }
            job = body;
            ready.Set();
            done.WaitOne();
            if (failure != null) throw new Exception(failure.ToString());
        }

        /// <summary>Builds Program with the simulated units given, shows form1 (its Load enumerates) and waits until it settles.</summary>
        /// <summary>before may queue answers for boxes that open while form1 loads.</summary>
        public static App Start(string pids, string state = null, Action<App> before = null)
        {
            Environment.SetEnvironmentVariable("TELLANOR_SIM_PIDS", pids);
            Environment.SetEnvironmentVariable("TELLANOR_SIM_STATE", state ?? Path.GetTempFileName());
            current?.Close();
            var app = current = new App();
            app.closer = new System.Windows.Forms.Timer { Interval = 50 };
            app.closer.Tick += (s, e) => app.CloseModal();
            app.closer.Start();
            before?.Invoke(app);
            app.Program = (Program)Activator.CreateInstance(typeof(Program), true);
            app.Form.Show();
            app.Pump(300);
            return app;
        }

        /// <summary>Answers the next modal box with a click on the button whose text is given.</summary>
        public void Click(string button) => Answers.Enqueue(f => ClickButton(f, button));

        static void ClickButton(Control c, string text)
        {
            foreach (Control k in c.Controls)
            {
                if (k is Button b && b.Text.Replace("&", "") == text) { b.PerformClick(); return; }
                ClickButton(k, text);
            }
        }

        readonly HashSet<Form> answering = new HashSet<Form>();

        void CloseModal()
        {
            // The last modal box opened is the one on top; its answer runs from its own message loop,
            // so a box that the answer opens in turn is answered too.
            var f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible);
            if (f == null || answering.Contains(f)) return;
            var field = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            Seen.Add(f.Text + ": " + (field != null ? field.GetValue(f) : ""));
            var answer = Answers.Count > 0 ? Answers.Dequeue() : null;
            answering.Add(f);
            f.BeginInvoke(new Action(() =>
            {
                answer?.Invoke(f);
                if (f.Visible && f.DialogResult == DialogResult.None) f.DialogResult = DialogResult.OK;
                answering.Remove(f);
            }));
        }

        /// <summary>A field of unit i in the stand-in's state file ("unit=i:pid pid=.. name=hex .."), "" when absent.</summary>
        public static string Unit(string state, int i, string name) =>
            File.ReadAllLines(state).First(l => l.StartsWith("unit=" + i + ":")).Split(' ')
                .Select(f => f.Split('=')).Where(kv => kv[0] == name).Select(kv => kv[1]).FirstOrDefault() ?? "";

        /// <summary>hex as size bytes: the state file leaves out trailing zeros.</summary>
        public static byte[] Bytes(string hex, int size)
        {
            var b = new byte[size];
            for (int i = 0; i < hex.Length / 2; i++) b[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return b;
        }

        public void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
        }

        /// <summary>Calls one of Form1's own handlers or methods by name.</summary>
        public object Call(string name, params object[] args)
        {
            var m = typeof(Form1).GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            try { return m.Invoke(Form, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>Clicks the middle of key k (its CID less 1000) on the keypad picture.</summary>
        public void ClickKey(int k, MouseButtons button = MouseButtons.Left)
        {
            var t = Form.MyCoordsTable[Form.devtype];
            var e = new MouseEventArgs(button, 1, (int)((t.x1[k] + t.x2[k]) / 2 * t.graphiczoom), (int)((t.y1[k] + t.y2[k]) / 2 * t.graphiczoom), 0);
            Call("pictureBox1_MouseDown", Get<PictureBox>("pictureBox1"), e);
        }

        public void Handler(string name) => Call(name, null, EventArgs.Empty);

        public T Get<T>(string field) => (T)typeof(Form1).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(Form);

        public void Set(string field, object value) => typeof(Form1).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(Form, value);

        /// <summary>Drops this run's forms without closing form1, whose FormClosed ends the process.</summary>
        public void Close()
        {
            if (current == this) current = null;
            if (!closer.Enabled) return;
            closer.Stop();
            foreach (Form f in new Form[] { Form, Program.form2, Program.form3, Program.form4, Program.form5, Program.form6, Program.form7, Program.form8 })
            {
                f.Hide();
                f.Dispose();
            }
        }
    }
}
