// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.UpdatePK
{
    /// <summary>Updates the PK of line items of a quote in one call (see UpdateLineItemsLogic).</summary>
    public static class UpdatePKStatic
    {
        /// <summary>
        /// Runs the listed masters through their configurators; OK when every one was updated,
        /// Cancel otherwise. ParentControl is the window the update belongs to.
        /// </summary>
        public static DialogResult RunUpdatePK(clsQuotation Quote, List<Guid> LineItemMasterIDs, clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints,
            bool KeepCustomDealerPricing, bool KeepCustomCustomerPricing, bool UseLatestPK, bool UseUpdatePKConfiguratorFunction, Control ParentControl)
        {
            UpdateLineItemsLogic oLogic = new UpdateLineItemsLogic(Quote, AppObject, AppObject.DataAccess, ProgrammingPoints,
                KeepCustomDealerPricing, KeepCustomCustomerPricing, false, UseLatestPK, !UseLatestPK, false, LineItemMasterIDs);
            oLogic.ProcessLineItems(UseUpdatePKConfiguratorFunction, false, false, 0, true, false);
            return oLogic.Success ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}
