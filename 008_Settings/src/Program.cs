/*
 * Reads the configuration before the window is built, since its constructor shows those values.
 */
using System;
using System.Windows.Forms;
using Settings.Core;

namespace Settings
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Global.ReadConfigs();
            Application.EnableVisualStyles();
            Application.Run(new FormSettings());
        }
    }
}
