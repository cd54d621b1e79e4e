/*
 * Edits one stock unit in place in a property grid. initialize must be called with the unit before
 * Save; Save writes the unit through the data access and closes the dialog with OK.
 */
using System;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.StockUnits;
using ZALDETIA.StockUnitDataAccess;

namespace ZALDETIA.StockUnitManagement
{
    /// <summary>
    /// Edits one stock unit's fields (a line item master's, or a line item's through frmEditLineItemStockUnit); Save stores it (a new one when its SKUID is -1).
    /// </summary>
    public class frmEditLineItemMasterStockUnit : Form
    {
        private readonly SKURemoteDataAccessSQL m_oSKURDASQL;
        private readonly PropertyGrid pgStockUnit = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        /// <summary>
        /// The caller's own object, not a copy, so grid edits reach the caller even when the form
        /// is cancelled.
        /// </summary>
        private StockUnit m_oStockUnit;

        public frmEditLineItemMasterStockUnit(SKURemoteDataAccessSQL SKURDASQL, clsApplicationObject AppObject)
        {
            m_oSKURDASQL = SKURDASQL;
            Text = AppObject.AppConfig.SystemNameStockUnit.ToTitleCase();
            Width = 460;
            Height = 520;
            StartPosition = FormStartPosition.CenterParent;
            // Right-to-left flow puts the first button added, Cancel, at the far right, with Save
            // to its left.
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button btnSave = new Button { Text = "&Save" };
            btnSave.Click += new EventHandler(btnSave_Click);
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnSave });
            // The filled grid is added before the bottom-docked panel, so the panel takes its
            // strip first and the grid fills what remains.
            Controls.Add(pgStockUnit);
            Controls.Add(pnlButtons);
            CancelButton = btnCancel;
        }

        public void initialize(StockUnit oStockUnit)
        {
            m_oStockUnit = oStockUnit;
            pgStockUnit.SelectedObject = oStockUnit;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            m_oSKURDASQL.SaveStockUnit(m_oStockUnit);
            // Set after the save, so a save that throws leaves the form open.
            DialogResult = DialogResult.OK;
        }
    }
}
