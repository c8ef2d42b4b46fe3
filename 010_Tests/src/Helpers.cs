using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Tests
{
    static class Helpers
    {
        public static readonly string Bin = Application.StartupPath;

        /// <summary>
        /// Runs a program of bin/ as a user would, and gives its exit code and all it printed.
        /// </summary>
        public static (int Code, string Output) Run(string Exe, string Args, string Input = "")
        {
            ProcessStartInfo Info = new ProcessStartInfo(Path.Combine(Bin, Exe), Args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process Process = Process.Start(Info))
            {
                Process.StandardInput.Write(Input);
                Process.StandardInput.Close();
                var Error = Process.StandardError.ReadToEndAsync();
                string Output = Process.StandardOutput.ReadToEnd();
                Process.WaitForExit();
                return (Process.ExitCode, Output + Error.Result);
            }
        }

        /// <summary>
        /// A new empty folder under the temporary one.
        /// </summary>
        public static string TempDir(string Name)
        {
            string Dir = Path.Combine(Path.GetTempPath(), "brasania-tests", Name);
            if (Directory.Exists(Dir))
                Directory.Delete(Dir, true);
            Directory.CreateDirectory(Dir);
            return Dir;
        }

        /// <summary>
        /// Sets values of bin/config/settings.ini for one test; Dispose puts the file back.
        /// </summary>
        public sealed class Settings : IDisposable
        {
            static readonly string File = Path.Combine(Bin, "config", "settings.ini");
            readonly string Saved = System.IO.File.ReadAllText(File);

            public Settings(params string[] SectionKeyValues)
            {
                for (int i = 0; i < SectionKeyValues.Length; i += 3)
                    new user.ini(File).WriteValue(SectionKeyValues[i], SectionKeyValues[i + 1], SectionKeyValues[i + 2]);
            }

            public void Dispose()
            {
                System.IO.File.WriteAllText(File, Saved);
            }
        }

        /// <summary>
        /// Writes an image whose file system starts at RootOffset: the volume descriptor at sector 32,
        /// then each folder in a sector of its own and each file in the sectors after it. A folder is
        /// a dictionary of names to byte arrays (files) and dictionaries (folders), each folder marked
        /// with FolderAttr.
        /// </summary>
        public static void WriteImage(string File, Dictionary<string, object> Root, long RootOffset = 0, byte FolderAttr = 0x10)
        {
            using (FileStream Stream = new FileStream(File, FileMode.Create))
            {
                uint Next = 33;
                uint[] RootDir = WriteFolder(Stream, RootOffset, Root, FolderAttr, ref Next);
                BinaryWriter Writer = new BinaryWriter(Stream);
                Stream.Position = RootOffset + 32 * 2048;
                Writer.Write(Encoding.ASCII.GetBytes("MICROSOFT*XBOX*MEDIA"));
                Writer.Write(RootDir[0]);
                Writer.Write(RootDir[1]);
                Writer.Write(new byte[8]);
                Stream.SetLength(Math.Max(Stream.Length, RootOffset + Next * 2048L));
            }
        }

        static uint[] WriteFolder(FileStream Stream, long RootOffset, Dictionary<string, object> Folder, byte FolderAttr, ref uint Next)
        {
            uint Sector = Next++;
            MemoryStream Table = new MemoryStream();
            BinaryWriter Writer = new BinaryWriter(Table);
            int Count = 0;
            foreach (var Item in Folder)
            {
                uint[] Entry;
                byte[] Data = Item.Value as byte[];
                if (Data != null)
                {
                    Entry = new uint[] { Next, (uint)Data.Length };
                    Stream.Position = RootOffset + Next * 2048L;
                    Stream.Write(Data, 0, Data.Length);
                    Next += (uint)(Data.Length + 2047) / 2048;
                }
                else
                    Entry = WriteFolder(Stream, RootOffset, (Dictionary<string, object>)Item.Value, FolderAttr, ref Next);
                byte[] Name = Encoding.UTF8.GetBytes(Item.Key);
                long End = (Table.Position + 14 + Name.Length + 3) / 4 * 4;
                // Each entry points right to the next one, in 4-byte steps; the last points nowhere.
                Writer.Write((ushort)0);
                Writer.Write((ushort)(++Count < Folder.Count ? End / 4 : 0));
                Writer.Write(Entry[0]);
                Writer.Write(Entry[1]);
                Writer.Write(Data != null ? (byte)0x80 : FolderAttr);
                Writer.Write((byte)Name.Length);
                Writer.Write(Name);
                while (Table.Position < End)
                    Writer.Write((byte)0xFF);
            }
            Stream.Position = RootOffset + Sector * 2048L;
            Table.WriteTo(Stream);
            return new uint[] { Sector, (uint)Table.Length };
        }
    }
}
