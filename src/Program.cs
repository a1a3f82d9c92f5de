using System;
using System.Windows.Forms;

namespace TellaNor
{
    public class Program
    {
        /// <summary>
        /// Each of the eight forms is created once and held here, so a form with this Program
        /// reference can reach any other through these public fields.
        /// </summary>
        public Form1 form1;
        public Form2 form2;
        public Form3 form3;
        public Form4 form4;
        public Form5 form5;
        public Form6 form6;
        public Form7 form7;
        public Form8 form8;

        private Program()
        {
            // Form1 gets the Program in its constructor, but the other seven get it only after
            // construction, so their constructors see a null program field.
            this.form1 = new Form1(this);
            this.form2 = new Form2();
            this.form2.program = this;
            this.form3 = new Form3();
            this.form3.program = this;
            this.form4 = new Form4();
            this.form4.program = this;
            this.form5 = new Form5();
            this.form5.program = this;
            this.form6 = new Form6();
            this.form6.program = this;
            this.form7 = new Form7();
            this.form7.program = this;
            this.form8 = new Form8();
            this.form8.program = this;
        }

        [STAThread]
        private static void Main()
        {
            // Both calls come before the Program constructor creates any form, because
            // SetCompatibleTextRenderingDefault throws once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Program program = new Program();
            // Application.Run shows form1 and runs the message loop until form1 closes, which ends
            // the application even if other forms are still open.
            Application.Run(program.form1);
        }
    }
}
