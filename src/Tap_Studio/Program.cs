/*
 * Starts Tap Studio by running its main form on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace Tap_Studio
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
