/*
 * Shows the About window. Main runs FormAbout, which lists the product name in 14-point type, the
 * version of the assembly holding the form, and an OK button that closes it.
 */
using System;
using System.Windows.Forms;

namespace About
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FormAbout());
        }
    }

    /// <summary>
    /// The product's name as the menu gives it, and the program's version.
    /// </summary>
    public class FormAbout : Form
    {
        public FormAbout()
        {
            Text = "About";
            Size = new System.Drawing.Size(280, 160);
            FlowLayoutPanel Panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            Button btnOK = new Button { Name = "btnOK", Text = "OK" };
            btnOK.Click += (sender, e) => Close();
            Panel.Controls.AddRange(new Control[] {
                new Label { Name = "lblProduct", Text = "Gx-BRASANIA", AutoSize = true, Font = new System.Drawing.Font(Font.FontFamily, 14) },
                new Label { Name = "lblVersion", Text = "Version " + GetType().Assembly.GetName().Version, AutoSize = true }, btnOK });
            Controls.Add(Panel);
            // Enter presses OK, so it closes the window as a click does.
            AcceptButton = btnOK;
        }
    }
}
