using ZALDETIA.ApplicationObject;
using ZALDETIA.StockUnitDataAccess;

namespace ZALDETIA.StockUnitManagement
{
    /// <summary>
    /// Edits one line item stock unit's fields; the editing and saving are those of the line item master
    /// stock unit form (a new one is stored when its SKUID is -1).
    /// </summary>
    public class frmEditLineItemStockUnit : frmEditLineItemMasterStockUnit
    {
        public frmEditLineItemStockUnit(SKURemoteDataAccessSQL SKURDASQL, clsApplicationObject AppObject)
            : base(SKURDASQL, AppObject)
        {
        }
    }
}
