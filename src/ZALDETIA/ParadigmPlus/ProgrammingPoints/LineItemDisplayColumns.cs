namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The columns of the line item control (LineItemControlAllowEdit says which one is edited).
    /// </summary>
    public enum LineItemDisplayColumns
    {
        Selection,
        Expander,
        LineNumber,
        Image,
        ItemImage,
        BrandIcon,
        SpecIcon,
        PromotionIcon,
        RejectedIcon,
        Block1Splitter,
        Quantity,
        SKUIdentifier,
        PKNumber,
        PKShortDescription,
        Description,
        Comment,
        LeadTime,
        Promotion,
        Rejected,
        QCReport,
        Block2Splitter,
        ListPrice,
        Price,
        ExtendedPrice,
        Prices,
        PriceButtons,
        Block3Splitter,
        LineItemControlMessage,
        Remove
    }
}
