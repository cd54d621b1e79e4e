// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.CommonLibrary.Quotation.QuoteLineItem
{
    /// <summary>Which touch time applies to a component, service and problem.</summary>
    public class TouchTimeRelationship
    {
        public int TouchTimeID { get; set; }
        public int ComponentID { get; set; }
        public int ServiceID { get; set; }
        public int ProblemID { get; set; }
    }
}
