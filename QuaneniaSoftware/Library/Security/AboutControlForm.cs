// Written from its callers (TabStripPanel's constructor when no licence is granted, its About method
// and the designer's "About" verb): the control's About dialog, shown modally.
namespace QuaneniaSoftware.Library.Security {
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;
	
	/// <summary>
	/// Displays the name and version of the controls assembly.
	/// </summary>
	internal class AboutControlForm : Form {
		/// <summary>
		/// Initializes a new instance of the <see cref="AboutControlForm"/> class.
		/// </summary>
		public AboutControlForm() {
			AssemblyName name = typeof(AboutControlForm).Assembly.GetName();

			Label info = new Label();
			info.Text = name.Name + " controls" + "\r\nVersion " + name.Version.ToString();
			info.Location = new Point(12, 12);
			info.Size = new Size(268, 48);

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(205, 68);
			ok.Size = new Size(75, 23);

			this.Text = "About";
			this.ClientSize = new Size(292, 103);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.AcceptButton = ok;
			this.CancelButton = ok;
			this.Controls.Add(info);
			this.Controls.Add(ok);
		}
	}
}
