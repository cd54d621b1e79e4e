/*
 * Lets the user pick one client in a modal dialog. The client list is fetched once when the form
 * is built, and each change to the filter text rebuilds the visible rows from that cached copy.
 * OK, Enter and a double-click on a row all run the same handler, which turns the selected row
 * into SelectedClientNameGuid and closes the dialog; with no row selected the property stays null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.IDataAccess;

namespace ZALDETIA.GeneralUI
{
    /// <summary>
    /// Picks one client from the server's client list, narrowed by the text typed; OK with a row
    /// selected sets SelectedClientNameGuid, which stays null otherwise.
    /// </summary>
    public class frmSelectClient : Form
    {
        private readonly TextBox txtFilter = new TextBox { Dock = DockStyle.Top };
        /// <summary>
        /// Items are the NameGUID objects themselves and DisplayMember shows their Name, so
        /// SelectedItem gives btnOK_Click the whole object, ID included.
        /// </summary>
        private readonly ListBox lstClients = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };
        private readonly NameGUIDList m_oClients;

        public frmSelectClient(clsApplicationConfiguration AppConfig, Icon FormIcon, ARemoteDataAccessSQL RemoteDataAccessSQL,
            bool AllowNew, bool ShowShipTo, bool MultiSelect)
        {
            Text = "Select " + AppConfig.SystemNameContactSingular;
            Icon = FormIcon;
            Width = 360;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;
            // With RightToLeft flow the first control added sits at the right edge, so Cancel ends
            // up rightmost with OK to its left.
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            btnOK.Click += new EventHandler(btnOK_Click);
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            // Docking is laid out from the last control added to the first, so the button panel
            // and filter box take their edges before the list, added first, fills what is left.
            Controls.Add(lstClients);
            Controls.Add(txtFilter);
            Controls.Add(pnlButtons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            lstClients.DoubleClick += new EventHandler(btnOK_Click);
            txtFilter.TextChanged += new EventHandler(txtFilter_TextChanged);

            // Without a data access object the list is empty and the dialog still opens.
            m_oClients = RemoteDataAccessSQL == null ? new NameGUIDList() : RemoteDataAccessSQL.GetChildClients(true);
            FillList();
        }

        /// <summary>The client chosen; null when none was.</summary>
        public ClientNameGuid SelectedClientNameGuid { get; private set; }

        private void FillList()
        {
            lstClients.BeginUpdate();
            lstClients.Items.Clear();
            foreach (NameGUID oClient in m_oClients)
            {
                // Case-insensitive substring match in the current culture: the filter "son" keeps
                // "Johnson" and "SONY". A null name counts as empty, so it shows only while the
                // filter is empty.
                if (txtFilter.Text.Length == 0 || (oClient.Name ?? "").IndexOf(txtFilter.Text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    lstClients.Items.Add(oClient);
            }
            lstClients.EndUpdate();
        }

        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
            FillList();
        }

        /// <summary>
        /// Setting DialogResult here is what closes the form after a double-click on a row.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            NameGUID oClient = lstClients.SelectedItem as NameGUID;
            SelectedClientNameGuid = oClient == null ? null : new ClientNameGuid(oClient.ID, oClient.Name);
            DialogResult = DialogResult.OK;
        }
    }
}
