// Stand-in for nsoftware.InQB's invoice line (see QBComponent.cs).
namespace nsoftware.InQB
{
    public class InvoiceItem
    {
        public string ItemName { get; set; } = "";
        public string Description { get; set; } = "";
        public string Quantity { get; set; } = "";
        public string Rate { get; set; } = "";
    }
}
