namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A price code of a client and its discount (bCustom: the user's own discount).
    /// </summary>
    public class PriceCode
    {
        public string sPriceCode { get; set; }
        public float fDiscount { get; set; }
        public bool bCustom { get; set; }
    }
}
