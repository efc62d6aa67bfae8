/*
 * Sets visual styles and text rendering, then runs the main window until it is closed.
 */
using System;
using System.Windows.Forms;
namespace DocDown3_net40
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }
    }
}
