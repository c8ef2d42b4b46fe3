/*
 * Registers or unregisters a DLL in the application's startup folder for COM by running the .NET
 * Framework 4 RegAsm tool with /codebase, and records the result as a flag under
 * HKEY_LOCAL_MACHINE. Reg and UnReg clear LastError and call RegisterShell. RegisterShell skips
 * registration when the flag is already "1" unless Force is set. Otherwise it finds the framework
 * folder, switches to Framework64 on 64-bit systems unless x86 is set, and runs RegAsm. The flag
 * is written only when RegAsm reports no errors.
 */
using System;
using System.Text;

namespace RegServer
{
    public static class Register
    {
        /// <summary>
        /// Shared static message from the latest call; it stays null when a Reg or UnReg call
        /// succeeds.
        /// </summary>
        public static string LastError;
        public static bool Reg(bool Force=false,bool x86 = false)
        {
            LastError = null;
            return RegisterShell(true,Force, x86);
        }
        public static bool UnReg(bool Force = false, bool x86 = false)
        {
            LastError = null;
            return RegisterShell(false,Force,x86);
        }
        static bool RegisterShell(bool Reg,bool Force = false, bool x86 = false)
        {
            // The default "0" covers a missing value, and null comes back when the key itself is
            // absent; only registration can be skipped, since unregistration always runs the tool.
            string Registered = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\BRASANIA\", "ShellRegistered", "0");
            string InstallPath="";
            if(Registered=="1"&&Force==false&&Reg==true)
            {
                return true;
            }
            InstallPath = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Client\", "InstallPath", "0");
            // Replacing "Framework" with "Framework64" in the path makes the 64-bit RegAsm run
            // instead of the 32-bit one.
            if (is64System()&&InstallPath!=null&&x86==false)
            {
                InstallPath = InstallPath.Replace("Framework", "Framework64");
            }
            // "0" means the value is missing and null means the key is missing.
            if(InstallPath=="0"||InstallPath==null)
            {
                LastError = "You need install Net Framework 4.0";
                return false;
            }
            // On failure the stored flag is left as it was.
            if(RegAsm(InstallPath,Reg))
            {
                if (Reg == true)
                {
                    Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\BRASANIA\", "ShellRegistered", "1");
                }
                else
                {
                    Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\BRASANIA\", "ShellRegistered", "0");
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        static bool is64System()
        {
            // Treats a "Program Files (x86)" folder on the Program Files drive as proof of a
            // 64-bit system; a system with no Program Files folder is not taken for one.
            string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            if (programFiles == "")
            {
                return false;
            }
            // GetPathRoot yields a root such as "C:\", so the concatenation forms "C:\Program
            // Files (x86)".
            string driveLetter = System.IO.Path.GetPathRoot(programFiles);
            if (System.IO.Directory.Exists(driveLetter + "Program Files (x86)"))
            {
                return true;
            }
            return false;
        }
        static bool RegAsm(string InstallPath, bool Register)
        {
            bool Result = true;
            string args = "";
            if (Register)
                args = "/register";
            else
                args = "/unregister";
            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
            // This relies on InstallPath ending in a path separator.
            info.FileName = InstallPath + "RegAsm.exe";
            // The DLL path is quoted because the startup folder may contain spaces.
            info.Arguments = "\"" +
                System.Windows.Forms.Application.StartupPath+ "\\BRASANIAShell.dll\" " +args+ " /codebase";
            info.CreateNoWindow = true;
            info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            info.StandardErrorEncoding = Encoding.UTF8;
            info.RedirectStandardError = true;
            info.UseShellExecute = false;
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(info))
            {
                // Success is judged only by standard error: each line read marks failure and is
                // appended to LastError. Draining the stream before WaitForExit keeps the child
                // from blocking on a full pipe.
                while (!process.StandardError.EndOfStream)
                {
                    LastError += process.StandardError.ReadLine() + "\n";
                    Result = false;
                }
                process.WaitForExit();
            }
            return Result;
        }
    }
}
