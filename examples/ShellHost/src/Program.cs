using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ShellHost
{
    /// <summary>
    /// Does the shell's (Explorer's) part and no more: hands the selected paths to BRASANIAShell,
    /// prints the menu it gets back and clicks the command named by --click=Caption.
    /// </summary>
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            List<string> Paths = new List<string>();
            string Click = null;
            foreach (var item in args)
            {
                if (item.StartsWith("--click="))
                    Click = item.Substring(8);
                else
                    Paths.Add(item);
            }
            ContextMenuStrip Menu = new BRASANIAShell.BRASANIAShell().QueryMenu(Paths);
            if (Menu == null)
            {
                Console.WriteLine("No menu");
                return;
            }
            foreach (ToolStripMenuItem Main in Menu.Items)
            {
                Console.WriteLine(Main.Text);
                foreach (ToolStripItem Command in Main.DropDownItems)
                {
                    Console.WriteLine(Command is ToolStripSeparator ? "  ----" : "  " + Command.Text);
                    if (Command.Text == Click)
                        Command.PerformClick();
                }
            }
        }
    }
}
