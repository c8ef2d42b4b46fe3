/*
 * Parses command-line switches into three static flags, then calls Register.Reg or Register.UnReg,
 * passing the force and x86 flags. Registration is the default, and on a failed call the program
 * prints Register.LastError and waits for a key so the console stays open.
 */
using System;
using RegServer;

namespace ShellRegister
{
    class Program
    {
        static bool Reg;
        static bool Force;
        static bool x86;
        static void Main(string[] args)
        {
            Reg = true;
            Force = false;
            x86 = false;
            foreach (var item in args)
            {
                // Matching ignores case and unknown arguments are skipped; if both /register and
                // /unregister appear, the last one wins.
                switch (item.ToLower())
                {
                    case "/register":
                        Reg = true;
                        break;
                    case "/unregister":
                        Reg = false;
                        break;
                    case "/force":
                        Force = true;
                        break;
                    case "/x86":
                        x86 = true;
                        break;
                }
            }
            bool Success;
            if (Reg)
            {
                Success = Register.Reg(Force, x86);
            }
            else
            {
                Success = Register.UnReg(Force, x86);
            }
            if (!Success)
            {
                Console.WriteLine(Register.LastError);
                Console.WriteLine("Press key to close...");
                Console.ReadKey();
            }
        }
    }
}
