// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after the shipping address of a quote changed.</summary>
    public class AfterShippingAddressChangeInfo : BaseQuoteProgrammingPointParams
    {
        public AfterShippingAddressChangeInfo(clsApplicationObject appObject, clsQuotation quote, QuoteShippingInfo shippingInfo)
            : base(appObject, quote)
        {
            ShippingInfo = shippingInfo;
        }

        public QuoteShippingInfo ShippingInfo { get; private set; }
    }
}
