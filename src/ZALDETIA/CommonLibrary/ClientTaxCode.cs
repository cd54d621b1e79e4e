namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A client's tax code and its two tax rates.
    /// </summary>
    public class ClientTaxCode
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public double Tax1 { get; set; }
        public double Tax2 { get; set; }
    }
}
