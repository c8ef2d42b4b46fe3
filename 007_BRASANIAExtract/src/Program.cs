/*
 * Extracts an image from the command line. Main reads --iso-file=, --out-dir= and --force, then
 * loads the settings and messages. It checks the arguments and the image before anything is
 * written, scans the image and creates every folder, then extracts each file with one Prepare,
 * repeated Extract calls and one Close, printing its path and size. InitConfig fills the static
 * settings and messages that Skip, Clean and Fail read, so it must run first. Each refusal goes
 * through Fail, which makes the exit code 1; success returns 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BRASANIALib.BRASANIA;
using user;

namespace BRASANIAExtract
{
    class Program
    {
        /// <summary>
        /// Messages by key, read from the BRASANIAExtract section of the language file; Fail uses
        /// them as format strings.
        /// </summary>
        static Dictionary<string, string> Lang;
        static bool ExtractSystem;
        static bool ReplaceSpecial;

        /// <summary>
        /// Unknown arguments are ignored, and a repeated option keeps its last value; Substring(11)
        /// and Substring(10) drop exactly the "--iso-file=" and "--out-dir=" prefixes.
        /// </summary>
        static int Main(string[] args)
        {
            string IsoFile = null;
            string OutDir = null;
            bool Force = false;
            foreach (var item in args)
            {
                if (item.StartsWith("--iso-file="))
                    IsoFile = item.Substring(11);
                else if (item.StartsWith("--out-dir="))
                    OutDir = item.Substring(10);
                else if (item == "--force")
                    Force = true;
            }
            // Runs before the first check, so even the usage error has its message.
            InitConfig();
            if (string.IsNullOrEmpty(IsoFile) || string.IsNullOrEmpty(OutDir))
                return Fail("Usage");
            if (!File.Exists(IsoFile))
                return Fail("NotFound", IsoFile);
            // The image is checked before the output folder, so an unreadable image leaves nothing
            // created.
            BRASANIAVolumeDescriptor VolDesc = new BRASANIAVolumeDescriptor(IsoFile, BRASANIAInputType.Local);
            if (!VolDesc.isXbox)
                return Fail("NotImage", IsoFile);
            if (Directory.Exists(OutDir) && !Force)
                return Fail("Exists", OutDir);

            BRASANIAScan Scan = new BRASANIAScan(VolDesc);
            Scan.Scan();
            // The trailing separator makes the containment check exact: with Root ending in
            // "game\", a folder resolving to "game2\" does not pass StartsWith.
            string Root = Path.GetFullPath(OutDir + "/");
            foreach (BRASANIAEntry Folder in Scan.ListFoldersEntry)
            {
                // Adding "/" lets the folder itself match Skip's "/$SystemUpdate/" prefix, not
                // only what lies under it.
                if (Skip(Folder.Path + Folder.Name + "/"))
                    continue;
                // Cleaned like the file paths below, so each file lands in a folder that was
                // created here.
                string FolderPath = Path.GetFullPath(OutDir + Clean(Folder.Path + Folder.Name) + "/");
                // Folders get the same refusal as the files that Prepare refuses.
                if (!FolderPath.StartsWith(Root))
                    return Fail("Outside", Folder.Path + Folder.Name);
                // Every folder exists before the first file is extracted.
                Directory.CreateDirectory(FolderPath);
            }
            BRASANIALib.BRASANIA.BRASANIAExtract Extract = new BRASANIALib.BRASANIA.BRASANIAExtract(VolDesc, BRASANIAOutputType.Local);
            try
            {
                foreach (BRASANIAEntry File in Scan.ListFilesEntry)
                {
                    // Only the file's folder path is tested, so a file is skipped when it lies
                    // under $SystemUpdate.
                    if (Skip(File.Path))
                        continue;
                    BRASANIAEntry Entry = File;
                    Entry.Path = Clean(File.Path);
                    Entry.Name = Clean(File.Name);
                    // Extract is called until it returns false; Close ends this file before the
                    // next Prepare.
                    Extract.Prepare(Entry, OutDir);
                    while (Extract.Extract()) ;
                    Extract.Close();
                    Console.WriteLine(Entry.Path + Entry.Name + " " + tools.FormatSizeBinary(Entry.Size));
                }
            }
            catch (IOException ex)
            {
                // An IOException stops the whole run; files already written stay.
                return Fail("Error", ex.Message);
            }
            finally
            {
                // Runs after success, after a failure and after the return in the catch.
                Extract.CloseReader();
            }
            return 0;
        }

        /// <summary>
        /// Reads the settings, and the messages in the language that they name, as BRASANIAShell does.
        /// </summary>
        static void InitConfig()
        {
            ini config = new ini(Application.StartupPath + "\\config\\settings.ini");
            // Each setting is on only when its value is exactly "1"; missing keys read as "0".
            ExtractSystem = config.ReadValue("Global", "$SystemUpdate", "0") == "1";
            ReplaceSpecial = config.ReadValue("Global", "SpecialChars", "0") == "1";
            string lang = config.ReadValue("BRASANIAExtract", "Lang", "auto");
            if (lang == "auto")
            {
                // "auto" takes the current culture's name, such as "en-US", to pick the language
                // file.
                lang = Thread.CurrentThread.CurrentCulture.Name;
            }
            else
            {
                try
                {
                    // A named language also becomes the thread's culture; a name CultureInfo
                    // rejects is ignored here but still used to look for its file.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
                }
                catch { }
            }
            string LangFile = Application.StartupPath + "\\langs\\" + lang + ".ini";
            if (!File.Exists(LangFile))
            {
                // A language without a file falls back to en-US.ini.
                LangFile = Application.StartupPath + "\\langs\\en-US.ini";
            }
            Lang = new ini(LangFile).ReadSection("BRASANIAExtract");
        }

        /// <summary>
        /// The $SystemUpdate folder at the image's root, and all under it, unless the settings ask for it.
        /// </summary>
        static bool Skip(string EntryPath)
        {
            // The comparison ignores case, so "/$SYSTEMUPDATE/su.bin" is skipped too.
            return !ExtractSystem && EntryPath.StartsWith("/$SystemUpdate/", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// With SpecialChars, the characters that Windows refuses in a name, and those outside printable ASCII, become '_'.
        /// </summary>
        static string Clean(string Name)
        {
            if (!ReplaceSpecial)
                return Name;
            StringBuilder Result = new StringBuilder(Name);
            for (int i = 0; i < Result.Length; i++)
            {
                // Example: "a:b?é.txt" becomes "a_b__.txt", since ':' and '?' are listed and 'é'
                // is above '~'. '/' is kept, so whole paths can be cleaned.
                if (Result[i] < ' ' || Result[i] > '~' || "\\:*?\"<>|".IndexOf(Result[i]) >= 0)
                    Result[i] = '_';
            }
            return Result.ToString();
        }

        /// <summary>
        /// Formats the message for Key with Values as {0}, {1}..., writes it to standard error and
        /// gives the exit code 1.
        /// </summary>
        static int Fail(string Key, params string[] Values)
        {
            Console.Error.WriteLine(string.Format(Lang[Key], Values));
            return 1;
        }
    }
}
