/*
 * Checks user.ini: a later write whose section and key differ only in case replaces the earlier
 * value, reads ignore case, a missing section or key gives the default, keys are listed in the
 * order first written, and section names are found ignoring case. The assembly attribute runs all
 * tests one at a time, since they share bin/config/settings.ini and the temporary folders.
 */
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class IniTests
    {
        [Fact]
        public void WritesReadsBackAndListsASection()
        {
            string File = Path.Combine(Path.GetTempPath(), "ini-test\\a.ini");
            System.IO.File.Delete(File.Replace('\\', '/'));
            user.ini Ini = new user.ini(File);
            Ini.WriteValue("One", "Key", "first");
            Ini.WriteValue("Two", "Other", "x");
            Ini.WriteValue("one", "KEY", "second");
            Ini.WriteValue("One", "Added", "third");
            Assert.Equal("second", Ini.ReadValue("One", "key"));
            Assert.Equal("default", Ini.ReadValue("One", "Missing", "default"));
            Assert.Equal("default", Ini.ReadValue("Missing", "Key", "default"));
            Assert.Equal(new[] { "Key", "Added" }, Ini.ReadAllKeys("One"));
            Assert.Equal("third", Ini.ReadSection("ONE")["Added"]);
        }
    }
}
