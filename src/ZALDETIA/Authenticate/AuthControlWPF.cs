/*
 * A login panel laid out in code at fixed positions: user name and password boxes, a work-offline
 * box, a remoting-server box that starts hidden, Login and Cancel buttons, a forgot-password link
 * and a logo label. Clicks on the buttons and the link are passed on as the control's own Login,
 * Cancel and ForgotPassword events, so the host form subscribes to those rather than to the inner
 * controls. Every change to the password box is copied into a field. Salt and HashedPassword are
 * only stored here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALDETIA.Authenticate
{
	/// <summary>
	/// The login panel placed on the login form: user name, password, work-offline box, Login and
	/// Cancel buttons and the forgot-password link.
	/// </summary>
	public class AuthControlWPF : UserControl, IAuthControl
	{
		private readonly Label lblUserName = new Label { Text = "User name:", AutoSize = true };
		private readonly TextBox txtUserName = new TextBox { Name = "txtUserName" };
		private readonly Label lblPassword = new Label { Text = "Password:", AutoSize = true };
		private readonly TextBox txtPassword = new TextBox { Name = "txtPassword", UseSystemPasswordChar = true };
		private readonly CheckBox chkLocalMode = new CheckBox { Name = "chkLocalMode", Text = "Work offline", AutoSize = true };
		private readonly CheckBox chkUseRemotingServer = new CheckBox { Name = "chkUseRemotingServer", Text = "Use remoting server", AutoSize = true, Visible = false };
		private readonly Button btnLogin = new Button { Name = "btnLogin", Text = "Login" };
		private readonly Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel" };
		private readonly LinkLabel lnkForgotPassword = new LinkLabel { Name = "lnkForgotPassword", Text = "Forgot password?", AutoSize = true };
		private readonly Label lblLogo = new Label { Text = "FENMERO", AutoSize = true, Font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold) };
		/// <summary>
		/// Kept in step with the password box by its TextChanged handler and by the Password
		/// setter; it can hold null while the box shows empty text.
		/// </summary>
		private string m_sPassword;

		public event EventHandler Login;
		public event EventHandler Cancel;
		public event EventHandler ForgotPassword;

		public AuthControlWPF()
		{
			lblLogo.Location = new Point(10, 8);
			lblUserName.Location = new Point(10, 40);
			txtUserName.SetBounds(100, 37, 180, 20);
			lblPassword.Location = new Point(10, 70);
			txtPassword.SetBounds(100, 67, 180, 20);
			chkLocalMode.Location = new Point(100, 95);
			chkUseRemotingServer.Location = new Point(100, 115);
			btnLogin.SetBounds(100, 140, 85, 25);
			btnCancel.SetBounds(195, 140, 85, 25);
			lnkForgotPassword.Location = new Point(100, 172);
			this.Controls.AddRange(new Control[] { lblLogo, lblUserName, txtUserName, lblPassword, txtPassword, chkLocalMode, chkUseRemotingServer, btnLogin, btnCancel, lnkForgotPassword });
			this.Size = new Size(300, 195);
			// Each event is raised with this control as the sender, and nothing happens when no
			// handler is attached.
			btnLogin.Click += (s, e) => { Login?.Invoke(this, EventArgs.Empty); };
			btnCancel.Click += (s, e) => { Cancel?.Invoke(this, EventArgs.Empty); };
			lnkForgotPassword.LinkClicked += (s, e) => { ForgotPassword?.Invoke(this, EventArgs.Empty); };
			txtPassword.TextChanged += (s, e) => { m_sPassword = txtPassword.Text; };
			// Pressing Enter in the password box raises Login through the button, as a mouse click
			// would.
			txtPassword.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) btnLogin.PerformClick(); };
		}

		public string UserName
		{
			get { return txtUserName.Text; }
			// A null value becomes empty text.
			set { txtUserName.Text = value ?? string.Empty; }
		}

		/// <summary>The typed password; null when none was typed or set.</summary>
		public string Password
		{
			// An empty string and null both read as null; for example, clearing the box stores ""
			// and the getter returns null.
			get { return string.IsNullOrEmpty(m_sPassword) ? null : m_sPassword; }
			// Setting the box's text fires TextChanged, which copies that text into the field; the
			// field is then set to value itself, so a null stays null.
			set { txtPassword.Text = value ?? string.Empty; m_sPassword = value; }
		}

		public bool LocalMode
		{
			get { return chkLocalMode.Checked; }
			set { chkLocalMode.Checked = value; }
		}

		public byte[] Salt { get; set; }

		public byte[] HashedPassword { get; set; }

		public bool EnableCancel
		{
			get { return btnCancel.Enabled; }
			set { btnCancel.Enabled = value; }
		}

		public bool ShowForgotPasswordLink
		{
			get { return lnkForgotPassword.Visible; }
			set { lnkForgotPassword.Visible = value; }
		}

		public bool UseRemotingServer
		{
			get { return chkUseRemotingServer.Checked; }
			set { chkUseRemotingServer.Checked = value; }
		}

		public void ShowUseRemotingServer(bool Status)
		{
			// This changes only visibility; UseRemotingServer still reads the box's Checked state
			// while it is hidden.
			chkUseRemotingServer.Visible = Status;
		}

		/// <summary>Turns offline login off: the box is cleared and cannot be ticked.</summary>
		public void DisableLocalMode()
		{
			// From another thread, the method runs itself on the UI thread through Invoke and
			// returns, so the box is changed only on that thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(DisableLocalMode));
				return;
			}
			chkLocalMode.Checked = false;
			chkLocalMode.Enabled = false;
		}

		public void HideFENMEROLogo()
		{
			lblLogo.Visible = false;
		}
	}
}
