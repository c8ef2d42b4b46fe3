/*
 * Runs BRASANIAExtract.exe as its own process on images built by Helpers.WriteImage, and checks
 * the exit code, the files written and what the program printed. The cases cover nested folders
 * and a multi-sector file, every refusal, both settings, and a file system that starts at an
 * offset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    public class ExtractTests
    {
        /// <summary>
        /// 1,311,720 bytes, which is not a multiple of 2048, so the last of its 641 sectors is
        /// partly used; seed 1 makes the content the same on every run.
        /// </summary>
        static readonly byte[] Big = new byte[1024 * 1024 + 256 * 1024 + 1000];

        static ExtractTests()
        {
            new Random(1).NextBytes(Big);
        }

        /// <summary>
        /// Quotes keep paths with spaces whole; More is appended as it is, so it must begin with a
        /// space, as " --force" does.
        /// </summary>
        static (int Code, string Output) Extract(string Iso, string OutDir, string More = "")
        {
            return Helpers.Run("BRASANIAExtract.exe", "--iso-file=\"" + Iso + "\" --out-dir=\"" + OutDir + "\"" + More);
        }

        [Fact]
        public void ExtractsFoldersAndFilesAsTheImageHoldsThem()
        {
            string Dir = Helpers.TempDir("extract");
            Helpers.WriteImage(Dir + "/game.iso", new Dictionary<string, object> {
                { "default.xbe", new byte[] { 1, 2, 3 } },
                { "media", new Dictionary<string, object> { { "sub", new Dictionary<string, object> { { "big.bin", Big } } } } },
            }, 0, 0x30); // folders marked archive as well as directory
            var Result = Extract(Dir + "/game.iso", Dir + "/game");
            Assert.Equal(0, Result.Code);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Dir + "/game/default.xbe"));
            Assert.Equal(Big, File.ReadAllBytes(Dir + "/game/media/sub/big.bin"));
            // The printed path starts with "/", and the size is formatted as the program formats
            // it.
            Assert.Contains("/media/sub/big.bin " + user.tools.FormatSizeBinary(Big.Length), Result.Output);
        }

        [Fact]
        public void RefusesAndWritesNothing()
        {
            string Dir = Helpers.TempDir("refuse");
            // Without --out-dir the usage message is printed and 1 returned.
            Assert.Equal(1, Helpers.Run("BRASANIAExtract.exe", "--iso-file=x.iso").Code);
            Assert.Equal(1, Extract(Dir + "/missing.iso", Dir + "/missing").Code);
            // A file of zeros is not an image, and nothing may be created for it.
            File.WriteAllBytes(Dir + "/zeros.iso", new byte[100000]);
            Assert.Equal(1, Extract(Dir + "/zeros.iso", Dir + "/zeros").Code);
            Assert.False(Directory.Exists(Dir + "/zeros"));

            Helpers.WriteImage(Dir + "/game.iso", new Dictionary<string, object> { { "a.bin", new byte[] { 7 } } });
            Directory.CreateDirectory(Dir + "/game");
            File.WriteAllBytes(Dir + "/game/a.bin", new byte[] { 1, 1 });
            // An existing output folder is refused without --force and its file is left alone;
            // with --force it is overwritten.
            Assert.Equal(1, Extract(Dir + "/game.iso", Dir + "/game").Code);
            Assert.Equal(new byte[] { 1, 1 }, File.ReadAllBytes(Dir + "/game/a.bin"));
            Assert.Equal(0, Extract(Dir + "/game.iso", Dir + "/game", " --force").Code);
            Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(Dir + "/game/a.bin"));

            // A name leading out of the output folder must stop the run before anything lands
            // beside it.
            Helpers.WriteImage(Dir + "/evil.iso", new Dictionary<string, object> { { "../evil.bin", new byte[] { 7 } } });
            var Result = Extract(Dir + "/evil.iso", Dir + "/evil");
            Assert.Equal(1, Result.Code);
            Assert.Contains("outside the output directory", Result.Output);
            Assert.False(File.Exists(Dir + "/evil.bin"));
        }

        [Fact]
        public void SettingsChooseTheSystemUpdateFolderAndTheNames()
        {
            string Dir = Helpers.TempDir("settings");
            Helpers.WriteImage(Dir + "/game.iso", new Dictionary<string, object> {
                { "$SYSTEMUPDATE", new Dictionary<string, object> { { "su.bin", new byte[] { 5 } } } },
                { "a:b?é.txt", new byte[] { 6 } },
            });
            // The settings hold only inside the using block; Dispose restores the file.
            using (new Helpers.Settings("Global", "$SystemUpdate", "0", "Global", "SpecialChars", "1"))
                Assert.Equal(0, Extract(Dir + "/game.iso", Dir + "/one").Code);
            Assert.False(Directory.Exists(Dir + "/one/$SYSTEMUPDATE"));
            // ':', '?' and 'é' each become '_'.
            Assert.True(File.Exists(Dir + "/one/a_b__.txt"));
            using (new Helpers.Settings("Global", "$SystemUpdate", "1", "Global", "SpecialChars", "0"))
                Assert.Equal(0, Extract(Dir + "/game.iso", Dir + "/two").Code);
            Assert.True(File.Exists(Dir + "/two/$SYSTEMUPDATE/su.bin"));
            Assert.True(File.Exists(Dir + "/two/a:b?é.txt"));
        }

        [Fact]
        public void RecognisesAnImageAtTheXgd2Offset()
        {
            string Dir = Helpers.TempDir("xgd2");
            // The whole file system is written after 0x0FD90000 bytes instead of at the file's
            // start.
            Helpers.WriteImage(Dir + "/game.iso", new Dictionary<string, object> { { "a.bin", new byte[] { 9 } } }, 0x0FD90000);
            Assert.Equal(0, Extract(Dir + "/game.iso", Dir + "/game").Code);
            Assert.Equal(new byte[] { 9 }, File.ReadAllBytes(Dir + "/game/a.bin"));
        }
    }
}
