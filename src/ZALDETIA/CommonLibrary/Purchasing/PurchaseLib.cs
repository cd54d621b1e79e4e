using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Purchasing
{
    /// <summary>
    /// Rules for building purchase order lines from purchased parts.
    /// </summary>
    public static class PurchaseLib
    {
        /// <summary>
        /// Adds the group's parts to the group of the same part code already in the list, or adds
        /// the group itself when there is none.
        /// </summary>
        public static void MergePurchasedPartWithPurchasedPartGroup(List<PurchasedPartsGroup> Groups, PurchasedPartsGroup Group)
        {
            foreach (PurchasedPartsGroup oExisting in Groups)
            {
                if (oExisting.Code == Group.Code)
                {
                    oExisting.PurchasedParts.AddRange(Group.PurchasedParts);
                    return;
                }
            }
            Groups.Add(Group);
        }
    }
}
