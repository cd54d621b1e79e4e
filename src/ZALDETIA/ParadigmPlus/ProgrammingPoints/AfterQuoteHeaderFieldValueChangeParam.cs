// Missing type written from its callers (the quote header custom control, part 036).
using System.Windows.Forms;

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
    }
}
