/*
 * Loads settings.ini into one dictionary per section, picks the language file for the UI, and
 * writes chosen options back. ReadConfigs must run first, because it fills the section
 * dictionaries and LangFile that InitGui reads. InitGui translates a form, lists the language
 * files and copies config values into the public fields. The form may change those fields before
 * WriteConfigs stores them back in the same ini file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using user;
using System.IO;
using System.Threading;
using System.Globalization;

namespace Settings.Core
{
    public static class Global
    {
        public static Dictionary<string, string> Langs;
        public static Dictionary<string, string> confGlobal;
        public static Dictionary<string, string> confBRASANIAExtract;
        public static Dictionary<string, string> confSettings;
        public static Dictionary<string, string> confBRASANIAShell;
        static string LangFile;
		public static string SelectedLang = "auto";
		public static string BRASANIAExtractSelectedLang = "auto";
		public static string SettingsSelectedLang = "auto";
		public static string BRASANIAShellSelectedLang = "auto";
		public static bool ChkGlobalExtractSystem;
		public static bool ChkGlobalReplaceSpecial;
		public static List<string> AvailableLangs;

        public static void ReadConfigs()
        {
            // Kept so the previous culture can be restored if the configured name is not a valid
            // culture.
            var cult = Thread.CurrentThread.CurrentCulture;
            ini iniReader = new ini(Application.StartupPath + "\\config\\settings.ini");
            confGlobal = iniReader.ReadSection("Global");
            confBRASANIAExtract = iniReader.ReadSection("BRASANIAExtract");
            confSettings = iniReader.ReadSection("Settings");
            confBRASANIAShell = iniReader.ReadSection("BRASANIAShell");

            LangFile = confSettings["Lang"];

            // With "auto" the thread culture is left alone and SelectedLang stays "auto"; only the
            // culture's name, such as "de-DE", chooses the language file.
            if (LangFile == "auto")
            {
                LangFile = Thread.CurrentThread.CurrentCulture.Name;
            }
            else
            {
              
                try {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(LangFile);
					SelectedLang = LangFile;
				} 
                catch {
                    Thread.CurrentThread.CurrentCulture = cult;
				}
              
            }

            // For example, "fr-FR" resolves to langs\fr-FR.ini when that file exists; otherwise
            // langs\en-US.ini is used.
            if (File.Exists(Application.StartupPath + "\\langs\\" + LangFile +".ini"))
            {
                LangFile = Application.StartupPath + "\\langs\\" + LangFile + ".ini";
            }
            else
            {
                LangFile = Application.StartupPath + "\\langs\\en-US.ini";
            }
        }

        public static void InitGui(Form form)
        {
            ini iniReader = new ini(LangFile);
            user.Langs.InitForm(iniReader.ReadSection("Settings"), form);


            AvailableLangs = new List<string>();
            foreach (string sFile in Directory.GetFiles(Application.StartupPath + "\\langs\\", "*.ini", SearchOption.TopDirectoryOnly))
            {
                FileInfo f = new FileInfo(sFile);
                // A file named "pt-BR.ini" adds "pt-BR".
                AvailableLangs.Add(f.Name.Replace(f.Extension, ""));

            }

			// The dictionary indexer throws if a key is missing from its section; only the value
			// "1" counts as true.
			ChkGlobalExtractSystem = confGlobal["$SystemUpdate"] == "1";
			ChkGlobalReplaceSpecial = confGlobal["SpecialChars"] == "1";
			BRASANIAExtractSelectedLang = confBRASANIAExtract["Lang"];
			SettingsSelectedLang = confSettings["Lang"];
			BRASANIAShellSelectedLang = confBRASANIAShell["Lang"];
        }

		public static void WriteConfigs()
		{
			// Writes to the same file ReadConfigs read, storing each flag as "1" or "0".
			ini ConfigIni = new ini(Application.StartupPath + "\\config\\settings.ini");
			ConfigIni.WriteValue("Global", "$SystemUpdate", ChkGlobalExtractSystem ? "1" : "0");
			ConfigIni.WriteValue("Global", "SpecialChars", ChkGlobalReplaceSpecial ? "1" : "0");
			ConfigIni.WriteValue("BRASANIAExtract", "Lang", BRASANIAExtractSelectedLang);
			ConfigIni.WriteValue("Settings", "Lang", SettingsSelectedLang);
			ConfigIni.WriteValue("BRASANIAShell", "Lang", BRASANIAShellSelectedLang);
		}


    }
}
