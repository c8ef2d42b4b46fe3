using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace user
{
    /// <summary>
    /// Pour gérer le fichier .ini
    /// </summary>
    public class ini
    {

        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileSection(string lpAppName, byte[] lpszReturnBuffer, int nSize, string lpFileName);

        // Fichier ini
        string _iniPath;

        /// <summary>
        /// Construire l'ini
        /// </summary>
        /// <param name="iniPath">fichier ini</param>
        public ini(string iniPath) {
            _iniPath = iniPath;
            // A bare file name has an empty directory part, so nothing is created. Otherwise the
            // missing folder is created so that later writes have somewhere to go.
            if (!string.IsNullOrEmpty(Path.GetDirectoryName(_iniPath)) && !Directory.Exists(Path.GetDirectoryName(_iniPath))) Directory.CreateDirectory(Path.GetDirectoryName(_iniPath));
        }

        /// <summary>
        /// Lire une valeur du fichier ini
        /// </summary>
        /// <param name="Section">La section</param>
        /// <param name="Key">La clé</param>
        /// <param name="Default">Laisser a null par défaut</param>
        /// <returns></returns>
        public string ReadValue(string Section, string Key, string Default = null) {
            // The buffer includes the terminating null, so at most 254 characters are returned and
            // longer values are cut off.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, Default, temp, 255, _iniPath);
            return temp.ToString();
        }

        /// <summary>
        /// Lire toutes les clés d'une section
        /// </summary>
        /// <param name="section">Nom de la section</param>
        /// <returns></returns>
        public string[] ReadAllKeys(string section) {
            // The section comes back as "key=value" entries, each ending in a null, and the whole
            // list ends with an extra null. Content beyond this buffer is truncated.
            byte[] buffer = new byte[131072]; // 128 kB
            GetPrivateProfileSection(section, buffer, buffer.Length, _iniPath);
            // The unused zero bytes at the end are trimmed before splitting on the null separators
            // between entries.
            string[] entries = Encoding.Default.GetString(buffer).Trim('\0').Split('\0');
            List<string> result = new List<string>();

            foreach (string entry in entries) {
                // An entry without '=' makes IndexOf return -1, so Substring throws and that entry
                // is skipped.
                try {
                    result.Add(entry.Substring(0, entry.IndexOf("=")));
                } catch { }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Écrire une valeur dans le ini
        /// </summary>
        /// <param name="Section">La section</param>
        /// <param name="Key">La clé</param>
        /// <param name="Value">La valeur</param>
        public void WriteValue(string Section, string Key, string Value) {
            WritePrivateProfileString(Section, Key, Value, _iniPath);
        }

        /// <summary>
        /// Lire les valeurs d'une section
        /// </summary>
        /// <param name="section">Nom de la section</param>
        /// <returns></returns>
        public Dictionary<string, string> ReadSection(string section) {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string key in ReadAllKeys(section)) {
                // Each value is read again through ReadValue, so it is limited to 254 characters.
                // Dictionary.Add throws if the same key appears twice.
                result.Add(key, ReadValue(section, key));
            }
            return result;
        }
    }
}
