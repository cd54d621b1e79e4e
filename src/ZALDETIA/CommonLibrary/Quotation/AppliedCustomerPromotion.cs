using System;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A customer promotion applied to a line: its text, when it runs and what it saves.
    /// </summary>
    public class AppliedCustomerPromotion
    {
        public string Description { get; set; }
        /// <summary>The promotion's text before translation (identifies the promotion).</summary>
        public string DefaultDescription { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public double Savings { get; set; }
        /// <summary>The promotion the savings come from.</summary>
        public Guid PromotionID { get; set; }

        public AppliedCustomerPromotion Copy()
        {
            return (AppliedCustomerPromotion)MemberwiseClone();
        }
    }
}
