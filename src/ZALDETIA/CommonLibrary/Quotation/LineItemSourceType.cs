namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Where a line (or line master) comes from: configured on the quote, or carried over as a
    /// back order of another order (such lines cannot be edited or dropped on).
    /// </summary>
    public enum LineItemSourceType
    {
        Standard = 0,
        BackOrder = 1
    }
}
