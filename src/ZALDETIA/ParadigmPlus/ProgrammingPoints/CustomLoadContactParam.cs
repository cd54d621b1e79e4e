using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to CustomLoadContact: a programming point that supplies the contact itself sets
    /// ContactInfo and Loaded.
    /// </summary>
    public class CustomLoadContactParam
    {
        public CustomLoadContactParam(clsApplicationObject AppObject, clsQuotation Quote)
        {
            this.AppObject = AppObject;
            this.Quote = Quote;
        }

        public clsApplicationObject AppObject { get; private set; }
        public clsQuotation Quote { get; private set; }
        public bool Loaded { get; set; }
        public ClientsStruct ContactInfo { get; set; }
    }
}
