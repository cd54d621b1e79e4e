// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>One discount of a client (the items of IDataAccess.GetDiscountsForClient): its name and percent.</summary>
    public class DiscountInfo : clsNamefValue
    {
    }
}
