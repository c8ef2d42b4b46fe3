/*
 * Edits the shared settings in one window. The constructor builds a top-down panel, lets
 * Global.InitGui caption the named controls and shows the values Global already holds, so
 * Global.ReadConfigs must run first. Save copies every control back into Global and writes the
 * configuration; Cancel just closes. The window's position is read from settings.ini on opening
 * and written back on every close.
 */
using System;
using System.Windows.Forms;
using Settings.Core;
using user;

namespace Settings
{
    /// <summary>
    /// Shows Global's values; captions come from the language file by each control's Name.
    /// </summary>
    public class FormSettings : Form
    {
        /// <summary>
        /// The same settings.ini that the other programs read; it also keeps this window's
        /// position.
        /// </summary>
        static readonly string ConfigFile = Application.StartupPath + "\\config\\settings.ini";

        /// <summary>
        /// The Name of each control is its key: InitGui finds captions by it, and the tests find
        /// controls by it.
        /// </summary>
        CheckBox chkGlobalExtractSystem = new CheckBox { Name = "chkGlobalExtractSystem", AutoSize = true };
        CheckBox chkGlobalReplaceSpecial = new CheckBox { Name = "chkGlobalReplaceSpecial", AutoSize = true };
        ComboBox cmbBRASANIAExtractLang = new ComboBox { Name = "cmbBRASANIAExtractLang", DropDownStyle = ComboBoxStyle.DropDownList };
        ComboBox cmbSettingsLang = new ComboBox { Name = "cmbSettingsLang", DropDownStyle = ComboBoxStyle.DropDownList };
        ComboBox cmbBRASANIAShellLang = new ComboBox { Name = "cmbBRASANIAShellLang", DropDownStyle = ComboBoxStyle.DropDownList };
        Button btnSave = new Button { Name = "btnSave" };
        Button btnCancel = new Button { Name = "btnCancel" };

        public FormSettings()
        {
            Text = "Gx-BRASANIA Settings";
            Size = new System.Drawing.Size(380, 330);
            FlowLayoutPanel Panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            Panel.Controls.AddRange(new Control[] { chkGlobalExtractSystem, chkGlobalReplaceSpecial,
                new Label { Name = "lblBRASANIAExtractLang", AutoSize = true }, cmbBRASANIAExtractLang,
                new Label { Name = "lblSettingsLang", AutoSize = true }, cmbSettingsLang,
                new Label { Name = "lblBRASANIAShellLang", AutoSize = true }, cmbBRASANIAShellLang, btnSave, btnCancel });
            Controls.Add(Panel);
            // Called once every named control is in the form.
            Global.InitGui(this);

            chkGlobalExtractSystem.Checked = Global.ChkGlobalExtractSystem;
            chkGlobalReplaceSpecial.Checked = Global.ChkGlobalReplaceSpecial;
            ShowLangs(cmbBRASANIAExtractLang, Global.BRASANIAExtractSelectedLang);
            ShowLangs(cmbSettingsLang, Global.SettingsSelectedLang);
            ShowLangs(cmbBRASANIAShellLang, Global.BRASANIAShellSelectedLang);
            btnSave.Click += new EventHandler(btnSave_Click);
            btnCancel.Click += (sender, e) => Close();

            // Manual placement keeps the location that LoadPosition sets instead of letting
            // Windows choose one.
            StartPosition = FormStartPosition.Manual;
            forms.LoadPosition(ConfigFile, this);
            // Saving on FormClosing covers Save, Cancel and the title bar's close alike.
            FormClosing += (sender, e) => forms.SavePosition(ConfigFile, this);
        }

        /// <summary>
        /// Lists "auto", then the available languages, then the saved value if it is not among
        /// them. A saved "xx-XX" with no file is therefore still shown and selected.
        /// </summary>
        static void ShowLangs(ComboBox List, string Lang)
        {
            List.Width = 300;
            List.Items.Add("auto");
            List.Items.AddRange(Global.AvailableLangs.ToArray());
            if (!List.Items.Contains(Lang))
                List.Items.Add(Lang);
            List.SelectedItem = Lang;
        }

        /// <summary>
        /// Closing without this handler, as Cancel does, writes nothing but the window's position.
        /// </summary>
        void btnSave_Click(object sender, EventArgs e)
        {
            Global.ChkGlobalExtractSystem = chkGlobalExtractSystem.Checked;
            Global.ChkGlobalReplaceSpecial = chkGlobalReplaceSpecial.Checked;
            Global.BRASANIAExtractSelectedLang = (string)cmbBRASANIAExtractLang.SelectedItem;
            Global.SettingsSelectedLang = (string)cmbSettingsLang.SelectedItem;
            Global.BRASANIAShellSelectedLang = (string)cmbBRASANIAShellLang.SelectedItem;
            // All five values are set in Global before the one write.
            Global.WriteConfigs();
            Close();
        }
    }
}
