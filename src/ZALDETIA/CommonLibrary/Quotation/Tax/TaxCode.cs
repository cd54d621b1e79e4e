namespace ZALDETIA.CommonLibrary.Quotation.Tax
{
    /// <summary>
    /// A tax code's surtax: a percentage rate charged on dealer prices up to a limit.
    /// </summary>
    public class TaxCode
    {
        public decimal SurTaxRate { get; set; }
        public decimal SurTaxLimit { get; set; }
    }
}
