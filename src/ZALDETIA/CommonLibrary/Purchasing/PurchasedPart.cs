namespace ZALDETIA.CommonLibrary.Purchasing
{
    /// <summary>
    /// One part of an assembly's part sequence that has to be bought.
    /// </summary>
    public class PurchasedPart
    {
        public int PartSequenceID { get; set; }
    }
}
