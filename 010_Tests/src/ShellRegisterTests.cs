/*
 * Runs ShellRegister.exe and reads its effects from Mono's registry files. Each test first points
 * InstallPath under NetKey at bin/RegAsm, then checks a flag value and a class key after register
 * and unregister. A missing InstallPath or a failing RegAsm must leave the flag as it was.
 */
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Mono keeps the registry in files under /etc/mono/registry and caches keys in each process,
    /// so what ShellRegister writes is read from those files.
    /// </summary>
    public class ShellRegisterTests
    {
        const string Store = "/etc/mono/registry/";
        const string NetKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Client";

        /// <summary>
        /// "1" only when the brasania key's values file exists and holds the value 1; otherwise
        /// "0".
        /// </summary>
        static string Flag()
        {
            string File = Store + "LocalMachine/software/brasania/values.xml";
            return System.IO.File.Exists(File) && System.IO.File.ReadAllText(File).Contains(">1<") ? "1" : "0";
        }

        static bool ClassKey()
        {
            // True when any class key under clsid names BRASANIAShell.BRASANIAShell.
            return Directory.Exists(Store + "ClassesRoot/clsid") && Directory.GetFiles(Store + "ClassesRoot/clsid", "values.xml", SearchOption.AllDirectories)
                .Any(File => System.IO.File.ReadAllText(File).Contains("BRASANIAShell.BRASANIAShell"));
        }

        static void SetInstallPath(string Value)
        {
            using (RegistryKey Key = Registry.LocalMachine.CreateSubKey(NetKey))
            {
                if (Value == null)
                    Key.DeleteValue("InstallPath", false);
                else
                    Key.SetValue("InstallPath", Value);
                // Flush writes the value to the files, where the child process reads it.
                Key.Flush();
            }
        }

        [Fact]
        public void RegistersAndUnregisters()
        {
            // InstallPath is given with a trailing separator.
            SetInstallPath(Path.Combine(Helpers.Bin, "RegAsm") + Path.DirectorySeparatorChar);
            Helpers.Run("ShellRegister.exe", "/register /force");
            Assert.Equal("1", Flag());
            Assert.True(ClassKey());
            Helpers.Run("ShellRegister.exe", "/unregister");
            Assert.Equal("0", Flag());
            Assert.False(ClassKey());
        }

        [Fact]
        public void FailsWithoutTheFrameworkOrWhenRegAsmFailsAndKeepsTheFlag()
        {
            string RegAsm = Path.Combine(Helpers.Bin, "RegAsm") + Path.DirectorySeparatorChar;
            SetInstallPath(RegAsm);
            Helpers.Run("ShellRegister.exe", "/register /force");
            SetInstallPath(null);
            var Result = Helpers.Run("ShellRegister.exe", "/unregister", "x");
            Assert.Contains("You need install Net Framework 4.0", Result.Output);
            // The failed unregister leaves the flag set.
            Assert.Equal("1", Flag());

            // Beside a copy of ShellRegister that has no BRASANIAShell.dll, RegAsm writes its error.
            SetInstallPath(RegAsm);
            string Dir = Helpers.TempDir("register");
            // Only these two files are copied, so BRASANIAShell.dll is absent beside the copy.
            foreach (string File in new[] { "ShellRegister.exe", "RegServer.dll" })
                System.IO.File.Copy(Path.Combine(Helpers.Bin, File), Path.Combine(Dir, File));
            Result = Helpers.Run(Path.Combine(Dir, "ShellRegister.exe"), "/unregister", "x");
            Assert.Contains("RegAsm : error", Result.Output);
            Assert.Equal("1", Flag());
            // Unregisters again so later tests start from the unregistered state.
            Helpers.Run("ShellRegister.exe", "/unregister");
        }
    }
}
