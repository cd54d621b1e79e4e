namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The icons a line-item row can show; NoEvent raises no click.
    /// </summary>
    public enum IconTypes
    {
        NoEvent,
        Attachments,
        Backorder,
        BrandsIcon,
        DealerVendor,
        HeldItems,
        InstallationCharges,
        LineItemNotes,
        PriceLock,
        ServiceLine,
        ValueAdd
    }
}
