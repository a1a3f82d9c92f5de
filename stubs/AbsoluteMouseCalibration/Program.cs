// Stand-in for the separate absolute mouse calibration program that Tools > Absolute Mouse Cal starts,
// which cannot be had here: it only shows a window that says what it is.
using System;
using System.Windows.Forms;

namespace AbsoluteMouseCalibration
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            MessageBox.Show("Absolute mouse calibration stand-in: the real calibration program is not available here.", "Absolute Mouse Calibration");
        }
    }
}
