namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to the service order hooks.
    /// </summary>
    public class CreateServiceOrderInfo : BaseQuoteProgrammingPointParams
    {
        public CreateServiceOrderInfo(ZALDETIA.ApplicationObject.clsApplicationObject appObject, ZALDETIA.CommonLibrary.Quotation.clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }
}
