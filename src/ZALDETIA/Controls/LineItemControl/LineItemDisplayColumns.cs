/*
 * Names the columns of the line-item list; StyleHelper writes a member's name into style keys such
 * as Base_TextBlock_Row_Price_Standard.
 */
namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The columns of the line-item list and its header.
    /// </summary>
    public enum LineItemDisplayColumns
    {
        /// <summary>
        /// Renaming or removing a member changes the keys its styles are looked up under, so
        /// existing resource entries would no longer match.
        /// </summary>
        Selection,
        Expander,
        LineNumber,
        Image,
        ItemImage,
        Quantity,
        Description,
        Comment,
        PKNumber,
        PKShortDescription,
        SKUIdentifier,
        LeadTime,
        Price,
        Prices,
        PriceButtons,
        ListPrice,
        ExtendedPrice,
        BrandIcon,
        SpecIcon,
        Promotion,
        PromotionIcon,
        QCReport,
        Rejected,
        RejectedIcon,
        LineItemControlMessage,
        Remove,
        Block1Splitter,
        Block2Splitter,
        Block3Splitter
    }
}
