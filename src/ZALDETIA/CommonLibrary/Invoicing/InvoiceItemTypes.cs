namespace ZALDETIA.CommonLibrary.Invoicing
{
    /// <summary>
    /// The kind of an invoice item.
    /// </summary>
    public enum InvoiceItemTypes
    {
        WorkOrder = 0,
        CreditItem = 1
    }
}
