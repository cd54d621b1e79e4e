/*
 * Describes a receiving tolerance and ranks two thresholds against each other to pick the one that
 * applies. CompareTo works in tiers keyed on which scope is filled in: item master first, then
 * item group, then item category, then none. In the three scoped tiers, a threshold with a
 * VendorID beats one without. When both have vendors, the smaller percentage for the requested
 * direction wins. A result of 1 favours this threshold, -1 the other, and 0 neither. Level,
 * HardStop, PurchaseOrderID and PurchasedPartsGroupID are not read by the comparison.
 */
namespace ZALDETIA.CommonLibrary.Purchasing
{
    public class ReceivingThreshold
    {
        /// <summary>
        /// Only Name gets an empty string. Description stays null, and every scope key and both
        /// percentages start null, so a fresh threshold falls into CompareTo's last, unscoped tier.
        /// </summary>
        public ReceivingThreshold()
        {
            this.Name = string.Empty;
            this.OverReceivingPercentage = null;
            this.UnderReceivingPercentage = null;
            this.ItemMasterID = null;
            this.ItemGroupID = null;
            this.ItemCategory = null;
            this.VendorID = null;
            this.Level = ReceivingThresholdLevels.PurchasedPartsGroup;
            this.PurchasedPartsGroupID = null;
            this.PurchaseOrderID = null;
            this.HardStop = false;
        }

        public int ReceivingThresholdID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// If either side's percentage for the direction being compared is null, the comparison
        /// falls through to 0 rather than ranking them.
        /// </summary>
        public decimal? OverReceivingPercentage { get; set; }
        public decimal? UnderReceivingPercentage { get; set; }
        public int? ItemMasterID { get; set; }
        public int? ItemGroupID { get; set; }
        public string ItemCategory { get; set; }
        public int? VendorID { get; set; }
        public ReceivingThresholdLevels Level { get; set; }
        public bool HardStop { get; set; }
        public int? PurchaseOrderID { get; set; }
        public int? PurchasedPartsGroupID { get; set; }

        /// <summary>
        /// OverReceiving picks which percentage decides between two thresholds in the same tier.
        /// This is not an IComparable implementation, so callers pass the direction on every call.
        /// </summary>
        public int CompareTo(ReceivingThreshold OtherThreshold, bool OverReceiving)
        {
            if (this.ItemMasterID != null)
            {
                // An item-master threshold outranks any threshold without an item master, whatever
                // that one's group, category or vendor.
                if (OtherThreshold.ItemMasterID == null)
                    return 1; //This threshold overrides the other one
                // Only the presence of the IDs is checked, not whether the two item masters or
                // vendors are equal. Example: both have vendors and over-receiving is asked; this
                // 5 against other 10 gives 5 < 10, so 1 is returned and the tighter limit wins,
                // while 10 against 5 returns -1.
                if (VendorID != null && OtherThreshold.VendorID != null)
                {
                    if (OverReceiving)
                    {
                        if (OverReceivingPercentage.HasValue && OtherThreshold.OverReceivingPercentage.HasValue &&
                            OverReceivingPercentage < OtherThreshold.OverReceivingPercentage)
                            return 1;
                        if (OverReceivingPercentage.HasValue && OtherThreshold.OverReceivingPercentage.HasValue &&
                            OverReceivingPercentage > OtherThreshold.OverReceivingPercentage)
                            return -1;
                    }
                    else
                    {
                        if (UnderReceivingPercentage.HasValue && OtherThreshold.UnderReceivingPercentage.HasValue &&
                            UnderReceivingPercentage < OtherThreshold.UnderReceivingPercentage)
                            return 1;
                        if (UnderReceivingPercentage.HasValue && OtherThreshold.UnderReceivingPercentage.HasValue &&
                            UnderReceivingPercentage > OtherThreshold.UnderReceivingPercentage)
                            return -1;
                    }
                    // Equal percentages, or a null on either side, leave the two thresholds tied.
                    return 0;
                }
                else if (VendorID != null && OtherThreshold.VendorID == null)
                    return 1;//This threshold overrides the other one
                else if (VendorID == null && OtherThreshold.VendorID != null)
                    return -1;
                // Reached when neither threshold has a vendor.
                return 0; //Both are the same
            }
            else if (this.ItemGroupID != null)
            {
                // In the item-group tier, an item master on the other side always wins. It is
                // checked before the group so the tiers stay ordered.
                if (OtherThreshold.ItemMasterID != null)
                    return -1; //Higher tier exists in other threshold
                if (OtherThreshold.ItemGroupID != null)
                {
                    if (VendorID != null && OtherThreshold.VendorID != null)
                    {
                        if (OverReceiving)
                        {
                            if (OverReceivingPercentage.HasValue && OtherThreshold.OverReceivingPercentage.HasValue &&
                                OverReceivingPercentage < OtherThreshold.OverReceivingPercentage)
                                return 1;
                            if (OverReceivingPercentage.HasValue && OtherThreshold.OverReceivingPercentage.HasValue &&
                                OverReceivingPercentage > OtherThreshold.OverReceivingPercentage)
                                return -1;
                        }
                        else
                        {
                            if (UnderReceivingPercentage.HasValue && OtherThreshold.UnderReceivingPercentage.HasValue &&
                                UnderReceivingPercentage < OtherThreshold.UnderReceivingPercentage)
                                return 1;
                            if (UnderReceivingPercentage.HasValue && OtherThreshold.UnderReceivingPercentage.HasValue &&
                                UnderReceivingPercentage > OtherThreshold.UnderReceivingPercentage)
                                return -1;
                        }
                        return 0;
                    }
                    else if (VendorID != null && OtherThreshold.VendorID == null)
                        return 1;//This threshold overrides the other one
                    else if (VendorID == null && OtherThreshold.VendorID != null)
                        return -1;//Other threshold has a higher tier
                    return 0; //Both are the same
                }
                // The other threshold has neither an item master nor a group, so a group threshold
                // outranks it.
                return 1;//This threshold overrides the other one
            }
            else if (this.ItemCategory != null)
            {
                // In the category tier, categories are tested only for presence, not compared as
                // strings. The vendor and percentage rules then match the tiers above, and any
                // other threshold without a category returns -1.
                if (OtherThreshold.ItemCategory != null)
                {
                    if (VendorID != null && OtherThreshold.VendorID != null)
                    {
                        if (OverReceiving)
                        {
                            if (OverReceivingPercentage.HasValue && OtherThreshold.OverReceivingPercentage.HasValue &&
                                OverReceivingPercentage < OtherThreshold.OverReceivingPercentage)
                                return 1;
                            if (OverReceivingPercentage.HasValue && OtherThreshold.OverReceivingPercentage.HasValue &&
                                OverReceivingPercentage > OtherThreshold.OverReceivingPercentage)
                                return -1;
                        }
                        else
                        {
                            if (UnderReceivingPercentage.HasValue && OtherThreshold.UnderReceivingPercentage.HasValue &&
                                UnderReceivingPercentage < OtherThreshold.UnderReceivingPercentage)
                                return 1;
                            if (UnderReceivingPercentage.HasValue && OtherThreshold.UnderReceivingPercentage.HasValue &&
                                UnderReceivingPercentage > OtherThreshold.UnderReceivingPercentage)
                                return -1;
                        }
                        return 0;
                    }
                    else if (VendorID != null && OtherThreshold.VendorID == null)
                        return 1;//This threshold overrides the other one
                    else if (VendorID == null && OtherThreshold.VendorID != null)
                        return -1;
                    return 0; //Both are the same
                }
                else return -1;
            }
            else if (OtherThreshold.ItemMasterID != null || OtherThreshold.ItemGroupID != null || OtherThreshold.ItemCategory != null)
                return -1;
            else if (OtherThreshold.VendorID != null && VendorID == OtherThreshold.VendorID)
            {
                // In the unscoped tier, percentages are compared only when both thresholds name
                // the same vendor, using the same smaller-wins rule as the scoped tiers.
                if(OverReceiving)
                {
                    if (OverReceivingPercentage.HasValue && OtherThreshold.OverReceivingPercentage.HasValue &&
                        OverReceivingPercentage < OtherThreshold.OverReceivingPercentage)
                        return 1;
                    if (OverReceivingPercentage.HasValue && OtherThreshold.OverReceivingPercentage.HasValue &&
                        OverReceivingPercentage > OtherThreshold.OverReceivingPercentage)
                        return -1;
                }
                else
                {
                    if (UnderReceivingPercentage.HasValue && OtherThreshold.UnderReceivingPercentage.HasValue &&
                        UnderReceivingPercentage < OtherThreshold.UnderReceivingPercentage)
                        return 1;
                    if (UnderReceivingPercentage.HasValue && OtherThreshold.UnderReceivingPercentage.HasValue &&
                        UnderReceivingPercentage > OtherThreshold.UnderReceivingPercentage)
                        return -1;
                }
                return 0;
            }
            // Unscoped thresholds with different vendors, or where the other has no vendor, are
            // treated as level, so a vendor-only threshold gains no precedence over a bare one
            // here.
            return 0; //Veiwing them as the same level as it falls outside of any of the tiers
        }
    }
}
