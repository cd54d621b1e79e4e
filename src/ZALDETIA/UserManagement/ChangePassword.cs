/*
 * A dialog that takes the old password and the new one twice, then has clsAuthenticate change the
 * password against the configured local database. The caller should read Password only after a
 * DialogResult of OK, because Cancel leaves it null. Expired changes only the title.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.Authenticate;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.User;

namespace ZALDETIA.UserManagement
{
    /// <summary>
    /// Changes a user's password in the local database: the old password, then the new one twice.
    /// </summary>
    public class ChangePassword : Form
    {
        private readonly clsUser m_oUser;
        private readonly clsApplicationConfiguration m_oConfig;
        private readonly TextBox txtOld = new TextBox { UseSystemPasswordChar = true };
        private readonly TextBox txtNew = new TextBox { UseSystemPasswordChar = true };
        private readonly TextBox txtConfirm = new TextBox { UseSystemPasswordChar = true };

        public ChangePassword(Guid UserID, clsApplicationConfiguration Config, clsUser User, bool Expired, AProgrammingPoints ProgrammingPoints)
        {
            m_oUser = User;
            m_oConfig = Config;
            this.Text = Expired ? "Your password has expired - Change Password" : "Change Password";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ClientSize = new Size(340, 150);
            // Rows are 30 pixels apart, at tops 10, 40 and 70. AddRow moves each label down by 3
            // so its text lines up with its box.
            AddRow("Old password:", txtOld, 10);
            AddRow("New password:", txtNew, 40);
            AddRow("Confirm:", txtConfirm, 70);
            Button btnOK = new Button { Text = "OK" };
            btnOK.SetBounds(150, 110, 80, 25);
            btnOK.Click += btnOK_Click;
            // Cancel closes the dialog through its DialogResult alone. OK has no DialogResult, so
            // the form stays open until btnOK_Click sets one on success.
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(240, 110, 80, 25);
            this.Controls.AddRange(new Control[] { btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        /// <summary>The new password once the change is made.</summary>
        public string Password { get; private set; }

        /// <summary>
        /// Boxes start at x 120 and are 200 wide, so they end at 320 and leave a 20-pixel margin in
        /// the 340-wide client area.
        /// </summary>
        private void AddRow(string Caption, TextBox Box, int Top)
        {
            this.Controls.Add(new Label { Text = Caption, Location = new Point(10, Top + 3), AutoSize = true });
            Box.SetBounds(120, Top, 200, 20);
            this.Controls.Add(Box);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty new password gets the same message as a mismatch. The old password is
            // checked only after both of these tests pass.
            if (txtNew.Text.Length == 0 || txtNew.Text != txtConfirm.Text)
            {
                MessageBox.Show(this, "The new passwords do not match.", this.Text);
                return;
            }
            // Each click opens a new data access on the configured local database and initializes
            // it before handing it to clsAuthenticate.
            clsDataAccess oLDA = new clsDataAccess(CommonLibrary.ClientTaxCodeLocations.None, m_oConfig.AppPath, CommonLibrary.Brands.BrandFilterType.None, null);
            oLDA.Initialize(m_oConfig.LocalBrabeRenDatabase, null);
            clsAuthenticate oAuthenticate = new clsAuthenticate(null, oLDA, m_oConfig, null, null, null);
            // A false result is reported as a wrong old password, and the dialog stays open for
            // another try.
            if (!oAuthenticate.ChangePassword(m_oUser, txtOld.Text, txtNew.Text))
            {
                MessageBox.Show(this, "The old password is not correct.", this.Text);
                return;
            }
            // Password is stored before DialogResult, which closes a modal dialog, so the caller
            // finds it set.
            this.Password = txtNew.Text;
            this.DialogResult = DialogResult.OK;
        }
    }
}
