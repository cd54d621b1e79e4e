using System.Collections.Generic;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.StockUnits;
using ZALDETIA.StockUnitDataAccess;

namespace ZALDETIA.StockUnitManagement
{
    /// <summary>
    /// Lists the stock units checked for updating.
    /// </summary>
    public class frmUpdateSKUs : Form
    {
        public frmUpdateSKUs(List<StockUnitIDAndNumber> StockUnits, SKURemoteDataAccessSQL SKURDASQL, clsApplicationObject AppObject)
        {
            Text = "Update " + AppObject.AppConfig.SystemNameSKU + "s";
            Width = 360;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            ListBox lstStockUnits = new ListBox { Dock = DockStyle.Fill, DisplayMember = "SKUNumber" };
            foreach (StockUnitIDAndNumber oStockUnit in StockUnits)
                lstStockUnits.Items.Add(oStockUnit);
            Button btnClose = new Button { Text = "&Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(lstStockUnits);
            Controls.Add(btnClose);
            CancelButton = btnClose;
        }
    }
}
