/*
 * Applies translated texts to a form: InitForm walks its controls, and every control whose Name
 * matches a dictionary key gets that value as its Text; controls without a matching key keep their
 * text.
 */
using System.Collections.Generic;

namespace user
{
    public static class Langs
    {
        public static void InitForm(Dictionary<string, string> Result, System.Windows.Forms.Form myForm)
        {
            Scan(myForm.Controls, Result);
        }
        public static void Scan(System.Windows.Forms.Control.ControlCollection ctrls, Dictionary<string, string> sResult)
        {
            foreach (System.Windows.Forms.Control ctrl in ctrls)
            {
                if (KeyExist(ctrl.Name, sResult))
                {
                    ctrl.Text = sResult[ctrl.Name];
                }
                // Recursing into child collections reaches controls nested in panels or group
                // boxes.
                if (ctrl.Controls.Count > 0)
                {
                    Scan(ctrl.Controls, sResult);
                }
            }
        }
        /// <summary>
        /// Compares names with ==, an exact case-sensitive match.
        /// </summary>
        static bool KeyExist(string KeyName, Dictionary<string, string> sResult)
        {
            foreach (string keyValue in sResult.Keys)
            {
                if (KeyName == keyValue)
                    return true;
            }
            return false;
        }
    }
}
