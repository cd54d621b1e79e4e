using System.Drawing;
using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A waiting dialog without progress lines; the worker closes it by setting DialogResult
    /// (marshalled to the dialog's thread).
    /// </summary>
    public class ZALDETIAThreadBox5 : Form
    {
        public ZALDETIAThreadBox5(string Message, string Caption)
        {
            this.Text = Caption;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ControlBox = false;
            this.ClientSize = new Size(320, 80);
            this.Controls.Add(new Label { Text = Message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }

        public new DialogResult DialogResult
        {
            get { return base.DialogResult; }
            set
            {
                if (this.InvokeRequired)
                    this.Invoke(new MethodInvoker(() => base.DialogResult = value));
                else
                    base.DialogResult = value;
            }
        }
    }
}
