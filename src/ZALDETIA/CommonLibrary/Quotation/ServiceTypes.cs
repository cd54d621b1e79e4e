namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The kind of a service order: billed to the customer, or under warranty (a warranty
    /// service line is not edited in the line-item list).
    /// </summary>
    public enum ServiceTypes
    {
        None = 0,
        Billable = 1,
        Warranty = 2
    }
}
