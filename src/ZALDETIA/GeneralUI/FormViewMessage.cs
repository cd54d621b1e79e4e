using System.Drawing;
using System.Windows.Forms;

namespace ZALDETIA.GeneralUI
{
    /// <summary>
    /// Shows a long message (e.g. the errors of a catalogue update) in a read-only text box that
    /// can be scrolled and copied.
    /// </summary>
    public class FormViewMessage : Form
    {
        public FormViewMessage(string Message)
        {
            Text = Application.ProductName;
            ClientSize = new Size(560, 360);
            StartPosition = FormStartPosition.CenterParent;
            TextBox txtMessage = new TextBox { Name = "txtMessage", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = Message };
            Button butOK = new Button { Name = "butOK", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(txtMessage);
            Controls.Add(butOK);
            AcceptButton = butOK;
            CancelButton = butOK;
        }
    }
}
