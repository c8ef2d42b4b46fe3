using System;
using System.Windows.Forms;
using System.Drawing;

namespace user
{
    public static class forms
    {
        /// <summary>
        /// Enregistrer la position du formulaire
        /// </summary>
        /// <param name="iniFile">fichier ini</param>
        /// <param name="form">le formulaire concer pour position</param>
        public static void SavePosition(string iniFile, Form form)
        {
            // The window caption is used as the section name, so windows with the same caption
            // share one section, and a changed caption starts with no saved values.
            ini ini = new ini(iniFile);
            ini.WriteValue(form.Text, "height", form.Height.ToString());
            ini.WriteValue(form.Text, "width", form.Width.ToString());
            // Negative coordinates are not written, so the file keeps the last non-negative value
            // for that axis.
            if (form.Location.X >= 0) ini.WriteValue(form.Text, "X", form.Location.X.ToString());
            if (form.Location.Y >= 0) ini.WriteValue(form.Text, "Y", form.Location.Y.ToString());
        }

        /// <summary>
        /// Charger la position du formulaire, si non trouvé, il prend la position centrée à l'écran
        /// </summary>
        /// <param name="iniFile">fichier ini</param>
        /// <param name="form">le formulaire concer pour position</param>
        /// <param name="noResize">pour la taille du formulaire la laisse en mode designer</param>
        public static void LoadPosition(string iniFile, Form form, bool noResize = true)
        {
            ini ini = new ini(iniFile);

            // By default the size from the designer is kept and only the position is restored.
            if (noResize == false)
            {
                // Convert.ToInt32 throws FormatException if the stored text is not a whole number.
                form.Height = Convert.ToInt32(ini.ReadValue(form.Text, "height", form.Height.ToString()));
                form.Width = Convert.ToInt32(ini.ReadValue(form.Text, "width", form.Width.ToString()));
            }

            int x = Convert.ToInt32(ini.ReadValue(form.Text, "X", form.Location.X.ToString()));
            int y = Convert.ToInt32(ini.ReadValue(form.Text, "Y", form.Location.Y.ToString()));
            // A stored or current value of 0 means "center". For example, a 1920-wide working area
            // and an 800-wide form give x = 960 - 400 = 560.
            if (x == 0) { x = Screen.PrimaryScreen.WorkingArea.Width / 2 - form.Width / 2; }
            if (y == 0) { y = Screen.PrimaryScreen.WorkingArea.Height / 2 - form.Height / 2; }

            form.Location = new Point(x, y);
        }
    }
}
