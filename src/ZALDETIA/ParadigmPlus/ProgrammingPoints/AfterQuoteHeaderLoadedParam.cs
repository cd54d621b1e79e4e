// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System.Collections.Generic;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after the quote header loaded, with its fields by name.</summary>
    public class AfterQuoteHeaderLoadedParam : BaseQuoteProgrammingPointParams
    {
        public AfterQuoteHeaderLoadedParam(clsApplicationObject appObject, clsQuotation quote, Dictionary<string, Control> fields)
            : base(appObject, quote)
        {
            Fields = fields;
        }

        public Dictionary<string, Control> Fields { get; private set; }
    }
}
