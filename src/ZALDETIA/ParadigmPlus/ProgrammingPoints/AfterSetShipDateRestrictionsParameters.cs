// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Controls.ZALDETIACalendarControl;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after the ship-date picker got its restrictions; the hook may exclude more days.</summary>
    public class AfterSetShipDateRestrictionsParameters : BaseQuoteProgrammingPointParams
    {
        public AfterSetShipDateRestrictionsParameters(clsApplicationObject appObject, clsQuotation quote, ExcludedDates excludedDays)
            : base(appObject, quote)
        {
            ExcludedDays = excludedDays;
        }

        public ExcludedDates ExcludedDays { get; private set; }
    }
}
