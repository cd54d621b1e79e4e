using System;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to the service order hooks: the quote serviced (ParentQuote) and the service order
    /// made from it (ChildQuote).
    /// </summary>
    public class CreateServiceOrderInfo : BaseQuoteProgrammingPointParams
    {
        public CreateServiceOrderInfo(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }

        public clsQuotation ParentQuote { get; set; }
        public Guid ParentQuoteID { get; set; }
        public clsQuotation ChildQuote { get; set; }
    }
}
