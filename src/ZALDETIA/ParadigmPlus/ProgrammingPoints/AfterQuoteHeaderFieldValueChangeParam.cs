// Missing type written from its callers (the quote header custom control, part 036).
using System.Collections.Generic;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Passed after a quote header field changed: the field, and the request a handler hands back
    /// in ExtraField (e.g. "CalculateSetupCharge").
    /// </summary>
    public class AfterQuoteHeaderFieldValueChangeParam
    {
        public Control FieldChanged { get; set; }
        public string ExtraField { get; set; }
        public clsApplicationObject AppObject { get; set; }
        public clsQuotation Quote { get; set; }
        /// <summary>The header's fields by control name.</summary>
        public Dictionary<string, Control> Fields { get; set; } = new Dictionary<string, Control>();
        /// <summary>True while the header fills its fields from the quote.</summary>
        public bool IsLoading { get; set; }
        /// <summary>Set by a handler to have the quote marked changed.</summary>
        public bool SetQuoteDirty { get; set; }
    }
}
