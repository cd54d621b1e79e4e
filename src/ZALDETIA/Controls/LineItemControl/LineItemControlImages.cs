/*
 * Lists, as one enum with no explicit values, the pictures the line-item list can show: yes/no
 * pairs for flags such as notes, held items or price lock, manufacturing states, and warning
 * levels.
 */
namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The pictures of the line-item list (LineItemControlImageList.GetLineItemImage).
    /// </summary>
    public enum LineItemControlImages
    {
        /// <summary>
        /// Members take implicit values from 0 in the order written, so Assessment is 0 and Unknown
        /// is 35; inserting or reordering a member changes the number of every member after it.
        /// </summary>
        Assessment,
        BackOrdered,
        BackendSystemIntegrationStatusNo,
        BackendSystemIntegrationStatusYes,
        Backordered,
        BranchAssembled,
        Canceled,
        CrossMember,
        DrawingIcon,
        ExtendedWarranty,
        HasAttachments,
        HasValueAdds,
        HeldItemNo,
        HeldItemYes,
        InProduction,
        InstallationChargesNo,
        InstallationChargesYes,
        Invoiced,
        IsRemake,
        LINotesNo,
        LINotesYes,
        MagnifyingGlass,
        ManufactureAssembled,
        Manufactured,
        MissingPK,
        NoAttachment,
        NoValueAdds,
        NotBackordered,
        PreFinished,
        PriceLocked,
        PriceUnLocked,
        ScheduledForManufacturing,
        ServiceLine,
        Shipped,
        SpecialOrderDrawing,
        Unknown,
        WaitingForParts,
        WarningPromptUser,
        WarningStopCertifying,
        WarningStopOrdering,
        WarningStopOrderingCertifying
    }
}
