/*
 * A list of WorkOrder entries, one per quote line item.
 */
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    public class WorkOrderList : List<WorkOrder>
    {
    }
}
