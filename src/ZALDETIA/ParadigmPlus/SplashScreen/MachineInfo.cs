/*
 * Builds a fixed-size dialog in its constructor that shows this machine's name, the user name, the
 * operating system, process bitness, runtime version and program version as read-only lines. The
 * values are read once, when the form is created, and do not refresh while it is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALDETIA.ParadigmPlus.SplashScreen
{
    /// <summary>
    /// Shows facts about this computer for support: machine and user name, system, runtime and
    /// program version.
    /// </summary>
    public class MachineInfo : Form
    {
        public MachineInfo()
        {
            this.Text = "Machine Information";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ClientSize = new Size(420, 200);
            TextBox txtInfo = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
            txtInfo.Text = string.Join(Environment.NewLine, new[]
            {
                "Machine name: " + Environment.MachineName,
                "User name: " + Environment.UserName,
                "Operating system: " + Environment.OSVersion,
                "64-bit process: " + Environment.Is64BitProcess,
                "Runtime: " + Environment.Version,
                "Program version: " + Application.ProductVersion
            });
            Button btnOK = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            // The text box fills and the button docks to the bottom. WinForms docks the last-added
            // control first, so the button takes its strip before the text box fills the rest.
            this.Controls.Add(txtInfo);
            this.Controls.Add(btnOK);
            this.AcceptButton = btnOK;
        }
    }
}
