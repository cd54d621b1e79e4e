using System;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to the global change hooks: the quote, the masters changed (or the one master just
    /// changed), whether the change succeeded and whether it changed the product.
    /// </summary>
    public class GlobalChangesInfo : BaseQuoteProgrammingPointParams
    {
        public GlobalChangesInfo(clsApplicationObject appObject, clsQuotation quote, Guid[] affectedLineItemMasterIDs, bool productChange)
            : base(appObject, quote)
        {
            AffectedLineItemMasterIDs = affectedLineItemMasterIDs;
            ProductChange = productChange;
        }

        public GlobalChangesInfo(clsApplicationObject appObject, clsQuotation quote, bool success, bool productChange)
            : base(appObject, quote)
        {
            Success = success;
            ProductChange = productChange;
        }

        public Guid[] AffectedLineItemMasterIDs { get; private set; }
        public clsLineItemMaster AffectedLineItemMaster { get; set; }
        public bool Success { get; private set; }
        public bool ProductChange { get; private set; }
    }
}
