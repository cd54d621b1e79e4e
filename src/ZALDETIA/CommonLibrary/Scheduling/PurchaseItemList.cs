/*
 * Lists the parts a WorkOrder must have purchased, as its PurchaseItems.
 */
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    public class PurchaseItemList : List<PurchaseItem>
    {
    }
}
