/*
 * Builds a fixed-size dialog in its constructor with user name and e-mail text boxes and OK and
 * Cancel buttons. After it closes, the caller reads UserName and Email, which return exactly what
 * was typed, untrimmed and possibly empty; nothing here validates them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZALDETIA.ParadigmPlus.SplashScreen
{
    /// <summary>
    /// Asks for the user name and e-mail address of an account whose password is to be reset.
    /// </summary>
    public class frmResetPasswordPrompt : Form
    {
        /// <summary>
        /// These are created along with the form, so both properties read live text-box contents at
        /// any time.
        /// </summary>
        private readonly TextBox txtUserName = new TextBox();
        private readonly TextBox txtEmail = new TextBox();

        public frmResetPasswordPrompt()
        {
            this.Text = "Reset Password";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ClientSize = new Size(320, 120);
            this.Controls.Add(new Label { Text = "User name:", Location = new Point(10, 13), AutoSize = true });
            txtUserName.SetBounds(100, 10, 200, 20);
            this.Controls.Add(new Label { Text = "E-mail:", Location = new Point(10, 43), AutoSize = true });
            txtEmail.SetBounds(100, 40, 200, 20);
            // Each button's DialogResult sets what ShowDialog returns and closes the dialog.
            // AcceptButton and CancelButton map Enter and Escape to these buttons.
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            btnOK.SetBounds(130, 80, 80, 25);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(220, 80, 80, 25);
            this.Controls.AddRange(new Control[] { txtUserName, txtEmail, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// On Cancel this still holds whatever was typed, so check the dialog result before using
        /// it.
        /// </summary>
        public string UserName
        {
            get { return txtUserName.Text; }
        }

        public string Email
        {
            get { return txtEmail.Text; }
        }
    }
}
