// Missing type written from its callers (the SKU quick order entry form of the customer programming points PeldaRo, part 041).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelreRex;
using ZALDETIA.ApplicationObject;

namespace PeldaRo.SKUQuickOrderEntry
{
    /// <summary>
    /// Finds items of the local item list by number and description (either may be a part of
    /// it); the rows the user selects are handed back in SelectedSKUs on OK.
    /// </summary>
    public class FormSKUSearch : Form
    {
        private readonly TextBox txtSKUNumber = new TextBox();
        private readonly TextBox txtDescription = new TextBox();
        private readonly ListView lvResults = new ListView();
        private clsApplicationObject m_oAppObject;

        public FormSKUSearch()
        {
            Text = Strings.SKU;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 360);
            MinimizeBox = false;

            Controls.Add(new Label { Text = Strings.SKU + ":", Location = new Point(10, 14), AutoSize = true });
            txtSKUNumber.SetBounds(100, 10, 150, 20);
            Controls.Add(new Label { Text = Strings.Description + ":", Location = new Point(260, 14), AutoSize = true });
            txtDescription.SetBounds(340, 10, 170, 20);
            Button btnFind = new Button { Text = "Find" };
            btnFind.SetBounds(435, 38, 75, 23);
            btnFind.Click += (s, e) => Search();

            lvResults.SetBounds(10, 68, 500, 250);
            lvResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvResults.View = View.Details;
            lvResults.FullRowSelect = true;
            lvResults.MultiSelect = true;
            lvResults.Columns.Add(Strings.SKU, 150);
            lvResults.Columns.Add(Strings.Description, 330);
            lvResults.DoubleClick += (s, e) => { if (lvResults.SelectedItems.Count > 0) DialogResult = DialogResult.OK; };

            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnOK.SetBounds(354, 327, 75, 23);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnCancel.SetBounds(435, 327, 75, 23);
            Controls.AddRange(new Control[] { txtSKUNumber, txtDescription, btnFind, lvResults, btnOK, btnCancel });
            AcceptButton = btnFind;
            CancelButton = btnCancel;
        }

        /// <summary>The items selected when the form closed with OK.</summary>
        public List<SKU> SelectedSKUs
        {
            get
            {
                List<SKU> alSKUs = new List<SKU>();
                foreach (ListViewItem oItem in lvResults.SelectedItems)
                {
                    alSKUs.Add((SKU)oItem.Tag);
                }
                return alSKUs;
            }
        }

        public void Initialize(clsApplicationObject appObject)
        {
            m_oAppObject = appObject;
        }

        /// <summary>Lists the items matching the typed number and description.</summary>
        public void Search()
        {
            lvResults.Items.Clear();
            foreach (SKU oSKU in new LocalDataAccess().GetSKUs(m_oAppObject.AppConfig, txtSKUNumber.Text.Trim(), txtDescription.Text.Trim()))
            {
                lvResults.Items.Add(new ListViewItem(new[] { oSKU.SKUNumber, oSKU.Description }) { Tag = oSKU });
            }
        }
    }
}
