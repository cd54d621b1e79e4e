// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed to LineItemsOutOfDate: the quote whose lines are checked, and what the check found.</summary>
    public class LineItemsOutOfDateInfo : BaseQuoteProgrammingPointParams
    {
        public LineItemsOutOfDateInfo(bool isAlternate, clsQuotation quote, bool checkAllLineItems, clsApplicationObject appObject, UpdateLocations location)
            : base(appObject, quote)
        {
            IsAlternate = isAlternate;
            CheckAllLineItems = checkAllLineItems;
            Location = location;
        }

        public bool IsAlternate { get; private set; }
        public bool CheckAllLineItems { get; private set; }
        public UpdateLocations Location { get; private set; }
        public OutOfDateReasons OutOfDateReason { get; set; }
    }
}
