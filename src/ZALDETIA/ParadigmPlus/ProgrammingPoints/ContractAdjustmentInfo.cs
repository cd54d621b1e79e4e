namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to BeforeTemplateOptionSave: a copied contract template.
    /// </summary>
    public class ContractAdjustmentInfo : BaseProgrammingPointParams
    {
        public ContractAdjustmentInfo(ZALDETIA.ApplicationObject.clsApplicationObject appObject)
            : base(appObject)
        {
        }
    }
}
