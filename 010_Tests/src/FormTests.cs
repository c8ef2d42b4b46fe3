/*
 * Builds the settings and About windows in this process and checks them by control name. Settings
 * tests first set values in bin/config/settings.ini for the test's duration, then check what the
 * window shows, what Save writes and the position it keeps. The About test checks the name and
 * version labels.
 */
using System.Linq;
using System.Windows.Forms;
using Settings;
using Settings.Core;
using Xunit;

namespace Tests
{
    public class FormTests
    {
        static T Find<T>(Form Form, string Name) where T : Control
        {
            // Searches nested controls too, since all sit inside a panel; Single fails the test if
            // the name matches none or several.
            return (T)Form.Controls.Find(Name, true).Single();
        }

        [Fact]
        public void SettingsShowsAndSavesTheValues()
        {
            using (new Helpers.Settings("Global", "$SystemUpdate", "1", "Global", "SpecialChars", "0",
                "BRASANIAExtract", "Lang", "en-US", "Settings", "Lang", "xx-XX", "BRASANIAShell", "Lang", "auto"))
            {
                // Read after the overrides are written, so Global holds the test's values.
                Global.ReadConfigs();
                FormSettings Form = new FormSettings();
                Form.Show();
                // xx-XX has no file of its own, so the captions come from en-US.ini.
                Assert.Equal("Save", Find<Button>(Form, "btnSave").Text);
                Assert.True(Find<CheckBox>(Form, "chkGlobalExtractSystem").Checked);
                Assert.False(Find<CheckBox>(Form, "chkGlobalReplaceSpecial").Checked);
                Assert.Equal("en-US", Find<ComboBox>(Form, "cmbBRASANIAExtractLang").SelectedItem);
                Assert.Equal("xx-XX", Find<ComboBox>(Form, "cmbSettingsLang").SelectedItem);

                Find<CheckBox>(Form, "chkGlobalExtractSystem").Checked = false;
                Find<CheckBox>(Form, "chkGlobalReplaceSpecial").Checked = true;
                Find<ComboBox>(Form, "cmbBRASANIAExtractLang").SelectedItem = "auto";
                Find<ComboBox>(Form, "cmbSettingsLang").SelectedItem = "en-US";
                Find<ComboBox>(Form, "cmbBRASANIAShellLang").SelectedItem = "en-US";
                // Runs the Save handler, which writes the file and closes the form; the file is
                // then read back.
                Find<Button>(Form, "btnSave").PerformClick();
                user.ini Ini = new user.ini(Helpers.Bin + "/config/settings.ini");
                Assert.Equal(new[] { "0", "1", "auto", "en-US", "en-US" }, new[] { Ini.ReadValue("Global", "$SystemUpdate"),
                    Ini.ReadValue("Global", "SpecialChars"), Ini.ReadValue("BRASANIAExtract", "Lang"),
                    Ini.ReadValue("Settings", "Lang"), Ini.ReadValue("BRASANIAShell", "Lang") });
            }
        }

        [Fact]
        public void SettingsKeepsItsWindowPosition()
        {
            using (new Helpers.Settings())
            {
                Global.ReadConfigs();
                FormSettings Form = new FormSettings();
                Form.Show();
                Form.Location = new System.Drawing.Point(123, 77);
                // Closing writes the position; the new form reads it back in its constructor.
                Form.Close();
                Assert.Equal(new System.Drawing.Point(123, 77), new FormSettings().Location);
            }
        }

        [Fact]
        public void AboutShowsTheNameAndVersion()
        {
            About.FormAbout Form = new About.FormAbout();
            Assert.Equal("Gx-BRASANIA", Find<Label>(Form, "lblProduct").Text);
            // Matches the About assembly's version.
            Assert.Equal("Version 1.0.0.0", Find<Label>(Form, "lblVersion").Text);
        }
    }
}
