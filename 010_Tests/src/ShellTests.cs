/*
 * Calls BRASANIAShell in this process, as ShellHost does: the selected paths go to QueryMenu, and
 * the menu that comes back is checked or clicked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Takes examples/ShellHost's path into BRASANIAShell: the selected paths in, the menu out.
    /// </summary>
    public class ShellTests
    {
        [Fact]
        public void ShowsTheMenuForAnImageOnly()
        {
            string Dir = Helpers.TempDir("menu");
            File.WriteAllText(Dir + "/a.txt", "");
            // A non-image gives no menu; ".ISO" in capitals still gives one.
            Assert.Null(new BRASANIAShell.BRASANIAShell().QueryMenu(new[] { Dir + "/a.txt" }));
            ContextMenuStrip Menu = new BRASANIAShell.BRASANIAShell().QueryMenu(new[] { Dir + "/a.ISO" });
            ToolStripMenuItem Main = (ToolStripMenuItem)Menu.Items[0];
            Assert.Equal("Gx-BRASANIA", Main.Text);
            // The separator has empty text.
            Assert.Equal(new[] { "Extract Here", "Extract To...", "", "Settings", "About" }, Main.DropDownItems.Cast<ToolStripItem>().Select(Item => Item.Text));
        }

        [Fact]
        public void ExtractHereExtractsEachImageIntoItsOwnFolder()
        {
            string Dir = Helpers.TempDir("extract-here");
            foreach (string Name in new[] { "a", "b" })
                Helpers.WriteImage(Dir + "/" + Name + ".iso", new Dictionary<string, object> { { Name + ".bin", new byte[] { 1 } } });
            ContextMenuStrip Menu = new BRASANIAShell.BRASANIAShell().QueryMenu(new[] { Dir + "/a.iso", Dir + "/b.iso" });
            ((ToolStripMenuItem)Menu.Items[0]).DropDownItems[0].PerformClick();
            // Extraction goes on after the click returns, so the test polls for up to 100 × 100
            // ms, ten seconds.
            for (int i = 0; i < 100 && !(File.Exists(Dir + "/a/a.bin") && File.Exists(Dir + "/b/b.bin")); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(Dir + "/a/a.bin"));
            Assert.True(File.Exists(Dir + "/b/b.bin"));
        }
    }
}
