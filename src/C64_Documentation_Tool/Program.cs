/*
 * Starts the documentation tool by running its main form on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace C64_Documentation_Tool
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
