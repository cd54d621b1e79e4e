namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// Asks the host to open the purchase order editor for the parts described; returns the open
    /// editor (null when none was opened).
    /// </summary>
    public delegate FormEditPurchaseOrder DisplayPurchaseOrderHandler(DisplayPurchaseOrderEventInfo Info);
}
