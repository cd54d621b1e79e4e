// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.CommonLibrary.Quotation.QuoteLineItem
{
    /// <summary>A touch time: the minutes a service takes.</summary>
    public class TouchTime
    {
        public int TouchTimeID { get; set; }
        public int Time { get; set; }
    }
}
