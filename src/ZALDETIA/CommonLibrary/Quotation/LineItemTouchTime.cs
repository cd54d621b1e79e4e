using System;
using ZALDETIA.CommonLibrary.Quotation.QuoteLineItem;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// One labour (touch time) entry on a line item: the service, component and problem it prices,
    /// the crew, skill and rate it is charged at. Written from its callers (038 PriroTor, 041 PeldaRo).
    /// </summary>
    [Serializable]
    public class LineItemTouchTime
    {
        public Guid LineItemID { get; set; }
        public float Quantity { get; set; }
        public bool MultiplyByLineQty { get; set; }
        public bool NoCharge { get; set; }
        public bool Complete { get; set; }
        public int ComponentID { get; set; }
        public int ProblemID { get; set; }
        public int ServiceID { get; set; }
        public int TotalTime { get; set; }
        public int CrewSize { get; set; }
        public int SkillLevel { get; set; }
        public int ReasonCodeID { get; set; }
        public TouchTimeRateType RateType { get; set; }
    }
}
