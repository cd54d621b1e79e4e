using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The program's message box. TerminalServer also uses this class to find the folder the
    /// CommonLibrary assembly was loaded from.
    /// </summary>
    public static class ZALDETIABox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }

        public static DialogResult Show(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }

        /// <summary>The box with one of the system icons (question, information, warning, error).</summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, System.Drawing.Icon icon)
        {
            MessageBoxIcon eIcon = MessageBoxIcon.None;
            if (icon == System.Drawing.SystemIcons.Question) eIcon = MessageBoxIcon.Question;
            else if (icon == System.Drawing.SystemIcons.Information) eIcon = MessageBoxIcon.Information;
            else if (icon == System.Drawing.SystemIcons.Warning) eIcon = MessageBoxIcon.Warning;
            else if (icon == System.Drawing.SystemIcons.Error) eIcon = MessageBoxIcon.Error;
            return MessageBox.Show(text, caption, buttons, eIcon);
        }
    }
}
