namespace ZALDETIA.CommonLibrary.Invoicing
{
    /// <summary>
    /// An item that goes on an invoice: a work order or a credit.
    /// </summary>
    public interface IInvoiceItem
    {
        InvoiceItemTypes ItemType { get; set; }
        float Quantity { get; set; }
        string Desription { get; set; }
        float UnitPrice { get; set; }
    }
}
