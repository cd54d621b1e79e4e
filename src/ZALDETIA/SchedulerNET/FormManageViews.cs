/*
 * Shows the saved views of one kind, read through the data access when the form is built, in a
 * single-select list. Each list item carries its view object in Tag. When the form is opened for
 * selection, OK copies the highlighted row's view into SelectedViewObject. Otherwise only Cancel
 * is visible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.View;

namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// Lists the saved views of one kind; OK returns the one selected (SelectedViewObject).
    /// </summary>
    public class FormManageViews : Form
    {
        /// <summary>
        /// Single select with full-row selection, so at most one row is selected and a click on
        /// either column picks the whole row.
        /// </summary>
        private readonly ListView lvViews = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };

        public FormManageViews(BaseDataAccess DataAccess, clsApplicationObject AppObject, ViewTypes ViewType, bool SelectMode)
        {
            Text = "Views";
            Width = 420;
            Height = 320;
            lvViews.Columns.Add("Name", 150);
            lvViews.Columns.Add("Description", 230);
            // The right-to-left flow puts Cancel, which is added first, at the right edge, with OK
            // to its left.
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Visible = SelectMode };
            btnOK.Click += new EventHandler(btnOK_Click);
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            // Docking is laid out from the last control added backwards, so the bottom panel takes
            // its strip first and the list fills the space that is left.
            Controls.Add(lvViews);
            Controls.Add(pnlButtons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            foreach (IView oView in DataAccess.GetViews(ViewType))
            {
                ListViewItem oItem = new ListViewItem(new string[] { oView.Name, oView.Description });
                oItem.Tag = oView;
                lvViews.Items.Add(oItem);
            }
        }

        /// <summary>The view chosen; null when none was selected.</summary>
        public IView SelectedViewObject { get; private set; }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The button's DialogResult closes the dialog only after this handler has run, so the
            // choice is already set when ShowDialog returns.
            SelectedViewObject = lvViews.SelectedItems.Count == 1 ? (IView)lvViews.SelectedItems[0].Tag : null;
        }
    }
}
