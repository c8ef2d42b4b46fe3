/*
 * Adds a shell context menu to selected paths whose last five characters contain "iso", offering
 * extract here, extract to a chosen folder, settings and about. CreateMenu looks only at the first
 * selected path, then resolves the install folder, reads the config section and loads a language
 * table, in that order, because the menu labels come from the language table. Each menu click
 * starts a helper executable from the install folder through Execute, with the runas verb, and
 * shows any launch error in a message box. Extract here handles each selected path that contains
 * ".iso", while extract to uses only the first.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;
using user;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Threading;
using System.Diagnostics;
using System.Text;

namespace BRASANIAShell
{
    /// <summary>
    /// The BRASANIAShell is a Shell context menu extension,
    /// implemented with SharpShell. It adds commands for xbox game dvd images.
    /// </summary>
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.AllFiles)]
    public class BRASANIAShell : SharpContextMenu
    {
        /// <summary>
        /// Folder that holds this assembly, set by InitPath; config, language files and helper
        /// executables are all resolved from it.
        /// </summary>
        private string AppPath;
        /// <summary>
        /// Label table from the language ini; it is indexed directly by key, so a key missing from
        /// the file throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> Lang;
        /// <summary>
        /// Settings section from config\settings.ini; InitLang reads its "Lang" entry.
        /// </summary>
        private Dictionary<string, string> Config;
        private ToolStripMenuItem toolMain;
        private ToolStripMenuItem toolExtractHere, toolExtractTo, toolSettings, toolAbout;
        private ToolStripSeparator Separator;
        /// <summary>
        /// Determines whether this instance can show a shell context menu.
        /// </summary>
        /// <returns>
        /// True if the shell context menu can be shown, otherwise false.
        /// </returns>
        protected override bool CanShowMenu()
        {
            // Filtering happens in CreateMenu instead, which returns null for paths it rejects.
            return true;
        }
        
        /// <summary>
        /// Creates the context menu. This can be a single menu item or a tree of them.
        /// </summary>
        /// <returns>
        /// Context menu for the selected item
        /// </returns>
        
        protected override ContextMenuStrip CreateMenu()
        {
            StringBuilder Path = null;
            // Only the first selected path is used, because of the break after the first item.
            foreach (string rgFile in SelectedItemPaths)
            {
                Path = new StringBuilder();
                Path.Append(System.IO.Path.GetFullPath(rgFile));
                break;
            }

            string PathRGF = (Path.ToString());
            // For "C:\g\a.iso" the last five characters are "a.iso"; the check finds "iso" and
            // matches case-insensitively after ToLower.
            PathRGF = (PathRGF.Substring((PathRGF.Length - 5))).ToLower();

            // The test is a substring test, so a folder such as "C:\myiso" (last five "myiso")
            // also gets the menu.
            if (PathRGF.Contains("iso"))
            {
                // Must run before InitializeMenus, which reads labels from Lang.
                InitializeObjects();
                ContextMenuStrip Cms = new ContextMenuStrip();
                InitializeMenus();
                Cms.Items.Add(toolMain);
                return Cms;
            }
            else
            {
                // Returning null adds no items for this selection.
                return null;
            }
        }
        
        private void InitializeObjects()
        {
            // AppPath is needed by both later steps, and InitLang reads Config["Lang"], so this
            // order is required.
            InitPath();
            InitConfig();
            InitLang();
        }

        private void InitializeMenus()
        {
            // The top-level label is fixed and not localized; only this item goes on the strip,
            // and the others hang under it.
            toolMain = new ToolStripMenuItem("Gx-BRASANIA", global::BRASANIAShell.Properties.Resources.gx_brasania);
            toolExtractHere = new ToolStripMenuItem(Lang["ExtractHere"], global::BRASANIAShell.Properties.Resources.extract_here);
            toolExtractTo = new ToolStripMenuItem(Lang["ExtractTo"], global::BRASANIAShell.Properties.Resources.extract_to);
            toolSettings = new ToolStripMenuItem(Lang["Settings"], global::BRASANIAShell.Properties.Resources.settings);
            toolAbout = new ToolStripMenuItem(Lang["About"], global::BRASANIAShell.Properties.Resources.about);
            
            Separator = new ToolStripSeparator();
            toolExtractHere.Click += new EventHandler(toolExtractHere_Click);
            toolExtractTo.Click += new EventHandler(toolExtractTo_Click);
            toolSettings.Click += new EventHandler(toolSettings_Click);
            toolAbout.Click += new EventHandler(toolAbout_Click);
            
            toolMain.DropDownItems.AddRange(new ToolStripItem[] { toolExtractHere, toolExtractTo, Separator, toolSettings, toolAbout });
        }

        private void toolSettings_Click(object sender, EventArgs e)
        {
            try
            {
                Execute("Settings.exe", "");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolAbout_Click(object sender, EventArgs e)
        {
            try
            {
                Execute("About.exe", "");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolExtractTo_Click(object sender, EventArgs e)
        {
            StringBuilder Path = null;
            foreach (string rgFile in SelectedItemPaths)
            {
                Path = new StringBuilder();
                Path.Append(System.IO.Path.GetFullPath(rgFile));
                break;
            }

            try
            {
                string PathRGF = (Path.ToString());
                string param2 = "";
                
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                // The file name after the last backslash fills the format placeholder, e.g.
                // "C:\g\a.iso" gives "a.iso".
                folderBrowserDialog.Description = string.Format(Lang["SelectFolder"], PathRGF.Substring((PathRGF.LastIndexOf('\\') + 1)));
                // Cancelling the dialog launches nothing.
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    // The quotes keep paths with spaces as single arguments; --force is passed
                    // only by this command.
                    param2 = ("--out-dir=\"" + folderBrowserDialog.SelectedPath + "\"");
                    PathRGF = ("--iso-file=\"" + PathRGF + "\"");
                    Execute("BRASANIAExtract.exe", PathRGF + " " + param2 + " --force");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolExtractHere_Click(object sender, EventArgs e)
        {
            // Unlike the other handlers, every selected path is collected here.
            List<string> Files = new List<string>();
            StringBuilder Path = null;
            foreach (string rgFile in SelectedItemPaths)
            {
                Path = new StringBuilder();
                Path.Append(System.IO.Path.GetFullPath(rgFile));
                Files.Add(Path.ToString());
            }
            foreach (string File in Files)
            {
                try
                {
                    // Matches ".iso" anywhere in the path, in any case, which differs from the
                    // five-character test in CreateMenu.
                    if (File.ToLower().Contains(".iso"))
                    {
                        string param1 = File;
                        // The output folder is the path without its last extension, e.g.
                        // "C:\g\a.iso" gives "C:\g\a". Errors are caught per file, so one failure
                        // does not stop the rest.
                        string param2 = File.Substring(0, File.LastIndexOf('.'));
                        param1 = ("--iso-file=\"" + param1 + "\"");
                        param2 = ("--out-dir=\"" + param2 + "\"");
                        Execute("BRASANIAExtract.exe", param1 + " " + param2);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void InitPath()
        {
            // CodeBase is a URI; LocalPath turns it into a file system path, and GetDirectoryName
            // strips the file name.
            AppPath = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }

        private void InitConfig()
        {
            // Reads the "BRASANIAShell" section through the ini helper from the user namespace.
            ini configini = new ini(AppPath + "\\config\\settings.ini");
            Config = configini.ReadSection("BRASANIAShell");
        }

        private void InitLang()
        {
            string lang = "";
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            
            lang = Config["Lang"];
            // "auto" takes the current culture name, e.g. "de-DE", as the language file name.
            if (lang == "auto")
            {
                lang = Thread.CurrentThread.CurrentCulture.Name;
            }
            else
            {
                try
                {
                    // An invalid culture name restores the saved culture, but lang keeps the
                    // configured string, so the file lookup below falls back to en-US.ini when no
                    // file of that name exists.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
                }
                catch
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            }

            // Any language without a matching file under langs falls back to en-US.ini.
            if (File.Exists(AppPath + "\\langs\\" + lang + ".ini"))
            {
                lang = AppPath + "\\langs\\" + lang + ".ini";
            }
            else
            {
                lang = AppPath + "\\langs\\en-US.ini";
            }
            
            ini langini = new ini(lang);
            Lang = langini.ReadSection("BRASANIAShell");
        }

        private void Execute(string Exec, string Args)
        {
            // The runas verb asks for elevation and needs UseShellExecute set to true; the working
            // directory is the install folder.
            ProcessStartInfo processStartInfo = new ProcessStartInfo()
            {
                Verb = "runas",
                FileName = System.IO.Path.Combine(AppPath, Exec),
                Arguments = Args,
                WorkingDirectory = AppPath,
                CreateNoWindow = true,
                UseShellExecute = true
            };
            // Returns without waiting for the process; a failed start, such as a declined
            // elevation prompt, throws to the calling click handler, which shows it.
            Process.Start(processStartInfo);
        }
    }
}
