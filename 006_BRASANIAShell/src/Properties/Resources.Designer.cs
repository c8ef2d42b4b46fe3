//------------------------------------------------------------------------------
// Strongly typed access to Resources.resx: the menu's images.
//------------------------------------------------------------------------------

namespace BRASANIAShell.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("BRASANIAShell.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap gx_brasania
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("gx_brasania"); }
        }

        internal static global::System.Drawing.Bitmap extract_here
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("extract_here"); }
        }

        internal static global::System.Drawing.Bitmap extract_to
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("extract_to"); }
        }

        internal static global::System.Drawing.Bitmap settings
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("settings"); }
        }

        internal static global::System.Drawing.Bitmap about
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("about"); }
        }
    }
}
