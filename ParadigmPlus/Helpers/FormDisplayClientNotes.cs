/*
 * Builds the whole notes dialog in its constructor. Each item of the given sequence becomes one
 * list row, shown by its ToString text, and the OK button closes the dialog with OK.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace ZALDETIA.ParadigmPlus.ClientApplication.Helpers
{
    /// <summary>
    /// Shows a client's notes (the manufacturer's notes when a quote for the client opens).
    /// </summary>
    public class FormDisplayClientNotes : Form
    {
        public FormDisplayClientNotes(Icon FormIcon, IEnumerable Notes)
        {
            this.Text = "Client Notes";
            if (FormIcon != null)
                this.Icon = FormIcon;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(420, 260);
            ListBox lst = new ListBox { Dock = DockStyle.Fill };
            // A null sequence leaves the list empty rather than failing.
            if (Notes != null)
                foreach (object oNote in Notes)
                    lst.Items.Add(oNote);
            Button btnOK = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            this.Controls.Add(lst);
            this.Controls.Add(btnOK);
            // Enter also presses OK and closes the dialog.
            this.AcceptButton = btnOK;
        }
    }
}
