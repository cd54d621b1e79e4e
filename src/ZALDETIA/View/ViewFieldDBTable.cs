namespace ZALDETIA.View
{
    /// <summary>
    /// The table of the scheduler database a view field's column belongs to.
    /// </summary>
    public enum ViewFieldDBTable
    {
        Assemblies,
        AssemblyInstructions1,
        AssemblySequences,
        AssemblyTransferMoveStatus,
        Batch,
        Client,
        InternalShipment,
        LineItem,
        LineItemMasters,
        MultiSelectInstructionAssembly,
        MultiSelectSequence,
        MultiselectInstruction1,
        QuoteHeader,
        Shipment,
        WorkOrderGroups,
        WorkOrders,
    }
}
