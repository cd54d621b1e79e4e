using System;

namespace AlviLin
{
    /// <summary>
    /// One line of a quote offered for delayed release (filled by TelreRex.SharedDataAccess).
    /// </summary>
    public class LineItemReleaseInformation
    {
        public Guid LineItemMasterID { get; set; }
        public Guid LineItemID { get; set; }
        public string Number { get; set; }
        public string Description { get; set; }
        public int TotalQuantity { get; set; }
        public int AvailableQuantity { get; set; }
        public int ReleaseQuantity { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>True for a line item; false for a line item master row.</summary>
        public bool IsLineItem { get; set; } = true;
        public int ChildLines { get; set; }
        public int UnitsToActivate { get; set; }

        public LineItemReleaseInformation Clone()
        {
            return (LineItemReleaseInformation)this.MemberwiseClone();
        }
    }
}
