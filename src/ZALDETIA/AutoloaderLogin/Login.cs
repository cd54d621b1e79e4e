using System;
using System.Drawing;
using System.Windows.Forms;
using ZALDETIA.AutoloaderLib;

namespace ZALDETIA.AutoloaderLogin
{
    /// <summary>
    /// The autoloader's sign-in to the update service: a dialog asking for user name and password,
    /// or a silent sign-in with given ones (InitiateLogin). DialogResult ends OK when the service
    /// accepts the user, No when it refuses or cannot be reached, Cancel when the user cancels.
    /// </summary>
    public class Login : Form
    {
        private readonly IAutoloaderDataAccess m_oDataAccess;
        private readonly string m_sWebAuthenticationKey;
        private readonly TextBox txtUserName = new TextBox { Location = new Point(100, 15), Width = 180 };
        private readonly TextBox txtPassword = new TextBox { Location = new Point(100, 45), Width = 180, UseSystemPasswordChar = true };

        public Login(DataAccessManager DataAccessModule, string WebAuthenticationKey)
        {
            m_oDataAccess = DataAccessModule;
            m_sWebAuthenticationKey = WebAuthenticationKey;
            this.Text = "Autoloader Login";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(300, 115);
            Button btnOK = new Button { Text = "OK", Location = new Point(120, 80), DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Text = "Cancel", Location = new Point(205, 80), DialogResult = DialogResult.Cancel };
            this.Controls.AddRange(new Control[] {
                new Label { Text = "User name:", Location = new Point(10, 18), AutoSize = true }, txtUserName,
                new Label { Text = "Password:", Location = new Point(10, 48), AutoSize = true }, txtPassword, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        public string UserName
        {
            get { return txtUserName.Text; }
            set { txtUserName.Text = value; }
        }

        public string Password
        {
            get { return txtPassword.Text; }
            set { txtPassword.Text = value; }
        }

        public Guid UserId { get; private set; }

        public string SessionId { get; private set; }

        /// <summary>When the session given at the sign-in ends.</summary>
        public DateTime SessionEnd { get; private set; }

        /// <summary>When the password expires; the update service does not tell it (MinValue).</summary>
        public DateTime PasswordExpirationDate { get; private set; }

        /// <summary>Signs in with UserName and Password.</summary>
        public void InitiateLogin()
        {
            Guid gUserID = Guid.Empty;
            string sSessionID = string.Empty;
            DateTime dtSessionEnd = DateTime.MinValue;
            bool bSignedIn;
            try
            {
                bSignedIn = m_oDataAccess.AuthenticateUserSimple(this.UserName, this.Password, ref gUserID, ref sSessionID, m_sWebAuthenticationKey, ref dtSessionEnd);
            }
            catch (System.Net.WebException)
            {
                bSignedIn = false;
            }
            if (bSignedIn)
            {
                this.UserId = gUserID;
                this.SessionId = sSessionID;
                this.SessionEnd = dtSessionEnd;
            }
            this.DialogResult = bSignedIn ? DialogResult.OK : DialogResult.No;
        }
    }
}
