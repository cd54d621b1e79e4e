using System;

using ZALDETIA.CommonLibrary.Scheduling;

namespace ZALDETIA.CommonLibrary.Purchasing
{
    /// <summary>
    /// A part that already sits on another purchase order. It sorts by PO number, then line number,
    /// then part sequence number.
    /// </summary>
    public class PartAlreadyOnPurchaseOrder : IComparable<PartAlreadyOnPurchaseOrder>
    {
        #region Constructors

        public PartAlreadyOnPurchaseOrder(int PurchaseOrderNumber,
                                          int PurchaseOrderID,
                                          string VendorName,
                                          string LocationName,
                                          int PurchasedPartID,
                                          PurchasedPartStatusEnum PurchasedPartStatus,
                                          int LineNumber,
                                          string PartCode,
                                          int PartSequenceID,
                                          int PartSequenceNumber)
        {
            this.PurchaseOrderNumber = PurchaseOrderNumber;
            this.PurchaseOrderID = PurchaseOrderID;
            this.VendorName = VendorName;
            this.LocationName = LocationName;
            this.PurchasedPartID = PurchasedPartID;
            this.PurchasedPartStatus = PurchasedPartStatus;
            this.LineNumber = LineNumber;
            this.PartCode = PartCode;
            this.PartSequenceID = PartSequenceID;
            this.PartSequenceNumber = PartSequenceNumber;
        }

        #endregion Constructors

        #region Public Fields

        /// <summary>
        /// PO number that the part is on
        /// </summary>
        public int PurchaseOrderNumber;

        /// <summary>
        /// PO id that the part is on
        /// </summary>
        public int PurchaseOrderID;

        /// <summary>
        /// vendor name for THAT PO
        /// </summary>
        public string VendorName;

        /// <summary>
        /// location for THAT PO
        /// </summary>
        public string LocationName;

        /// <summary>
        /// PartSequence object for the specific part on the specific PO
        /// </summary>
        public int PurchasedPartID;

        /// <summary>
        /// Status of this part on that PO, not on the order being edited.
        /// </summary>
        public PurchasedPartStatusEnum PurchasedPartStatus;

        /// <summary>
        /// line number in the PO for this part
        /// </summary>
        public int LineNumber;

        /// <summary>
        /// name of THAT part
        /// </summary>
        public string PartCode;

        /// <summary>
        /// PartSequenceID is used within the manufacturing process
        /// while PartSequenceNumber is used for user displays in Purchasing
        /// </summary>
        public int PartSequenceID;

        /// <summary>
        /// The number shown to users. PartSequenceID is the one the manufacturing process uses.
        /// </summary>
        public int PartSequenceNumber;

        #endregion Public Fields

        #region Public Methods

        /// <summary>
        /// A null other throws. Equal PO numbers fall back to line number, and equal line numbers
        /// fall back to sequence number, so entries on one PO stay together in line order.
        /// PartSequenceID plays no part in the ordering.
        /// </summary>
        public int CompareTo(PartAlreadyOnPurchaseOrder other)
        {
            // Both values are already int, so the conversion leaves them unchanged.
            int result = (Convert.ToInt32(PurchaseOrderNumber)).CompareTo(Convert.ToInt32(other.PurchaseOrderNumber));
            if (result == 0)
            {
                result = LineNumber.CompareTo(other.LineNumber);
            }
            if (result == 0)
            {
                result = PartSequenceNumber.CompareTo(other.PartSequenceNumber);
            }
            return result;
        }

        #endregion Public Methods
    }
}
