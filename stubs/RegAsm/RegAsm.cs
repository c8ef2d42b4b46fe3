// Stand-in for RegAsm.exe, the .NET Framework's assembly registration tool, which Mono lacks:
// for each public class of the assembly that COM can see, writes its
// HKEY_CLASSES_ROOT\CLSID\{GUID} key, or deletes it with /unregister.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace RegAsm
{
    class Program
    {
        static int Main(string[] args)
        {
            try
            {
                string File = null;
                bool Unregister = false;
                bool CodeBase = false;
                foreach (var item in args)
                {
                    // Any other argument, /tlb or /silent included, becomes the assembly path,
                    // last one winning; RegAsm accepts those options.
                    if (item.ToLower() == "/unregister")
                        Unregister = true;
                    else if (item.ToLower() == "/codebase")
                        CodeBase = true;
                    else if (item.ToLower() != "/register")
                        File = item.Replace('\\', System.IO.Path.DirectorySeparatorChar);
                }
                Assembly Assembly = Assembly.LoadFrom(File);
                foreach (Type Type in Assembly.GetExportedTypes())
                {
                    ComVisibleAttribute Visible = Type.GetCustomAttribute<ComVisibleAttribute>() ?? Assembly.GetCustomAttribute<ComVisibleAttribute>();
                    // RegAsm also skips classes without a public parameterless constructor; this
                    // stub does not.
                    if (!Type.IsClass || Type.IsAbstract || (Visible != null && !Visible.Value))
                        continue;
                    // Mono gives no GUID to a class without a Guid attribute: one is made from its names.
                    Guid Id = Type.GUID != Guid.Empty ? Type.GUID : new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Type.AssemblyQualifiedName)));
                    string Key = "CLSID\\" + Id.ToString("B").ToUpper();
                    if (Unregister)
                    {
                        Registry.ClassesRoot.DeleteSubKeyTree(Key, false);
                        continue;
                    }
                    // RegAsm also writes ThreadingModel, RuntimeVersion and a ProgId; this stub
                    // omits them.
                    using (RegistryKey Class = Registry.ClassesRoot.CreateSubKey(Key))
                    using (RegistryKey Server = Class.CreateSubKey("InprocServer32"))
                    {
                        Class.SetValue("", Type.FullName);
                        Server.SetValue("", "mscoree.dll");
                        Server.SetValue("Class", Type.FullName);
                        Server.SetValue("Assembly", Assembly.FullName);
                        if (CodeBase)
                            Server.SetValue("CodeBase", Assembly.CodeBase);
                    }
                }
                Console.WriteLine("Types " + (Unregister ? "un" : "") + "registered successfully");
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("RegAsm : error : " + ex.Message);
                return 100;
            }
        }
    }
}
