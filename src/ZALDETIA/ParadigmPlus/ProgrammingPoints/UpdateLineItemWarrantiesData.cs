using System;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to the warranty hooks: the line (null for all lines of the quote), its master, and
    /// the warranty date to set.
    /// </summary>
    public class UpdateLineItemWarrantiesData : BaseQuoteProgrammingPointParams
    {
        public UpdateLineItemWarrantiesData(clsLineItem lineItem, clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster lineItemMaster)
            : this(lineItem, appObject, quote, lineItemMaster, WarrantyUpdateContext.Custom)
        {
        }

        public UpdateLineItemWarrantiesData(clsLineItem lineItem, clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster lineItemMaster, WarrantyUpdateContext context)
            : base(appObject, quote)
        {
            LineItem = lineItem;
            LineItemMaster = lineItemMaster;
            Context = context;
        }

        public clsLineItem LineItem { get; private set; }
        public clsLineItemMaster LineItemMaster { get; private set; }
        public WarrantyUpdateContext Context { get; private set; }
        /// <summary>Whether the hook also sets the quote's statuses.</summary>
        public bool SetStatuses { get; set; }
        public DateTime WarrantyDate { get; private set; }

        public void SetWarrantyDate(DateTime warrantyDate)
        {
            WarrantyDate = warrantyDate;
        }
    }
}
