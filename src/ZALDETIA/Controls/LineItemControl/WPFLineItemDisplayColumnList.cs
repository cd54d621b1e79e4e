using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The columns of the line-item header by kind, enumerated in the order they stand from left
    /// to right.
    /// </summary>
    public class WPFLineItemDisplayColumnList : Dictionary<LineItemDisplayColumns, WPFLineItemDisplayColumn>
    {
        /// <summary>The columns from left to right (the order the programming points name them in).</summary>
        private static readonly LineItemDisplayColumns[] s_eDisplayOrder =
        {
            LineItemDisplayColumns.Selection, LineItemDisplayColumns.Expander, LineItemDisplayColumns.LineNumber,
            LineItemDisplayColumns.Image, LineItemDisplayColumns.ItemImage, LineItemDisplayColumns.BrandIcon,
            LineItemDisplayColumns.SpecIcon, LineItemDisplayColumns.PromotionIcon, LineItemDisplayColumns.RejectedIcon,
            LineItemDisplayColumns.Block1Splitter, LineItemDisplayColumns.Quantity, LineItemDisplayColumns.SKUIdentifier,
            LineItemDisplayColumns.PKNumber, LineItemDisplayColumns.PKShortDescription, LineItemDisplayColumns.Description,
            LineItemDisplayColumns.Comment, LineItemDisplayColumns.LeadTime, LineItemDisplayColumns.Promotion,
            LineItemDisplayColumns.Rejected, LineItemDisplayColumns.QCReport, LineItemDisplayColumns.Block2Splitter,
            LineItemDisplayColumns.ListPrice, LineItemDisplayColumns.Price, LineItemDisplayColumns.ExtendedPrice,
            LineItemDisplayColumns.Prices, LineItemDisplayColumns.PriceButtons, LineItemDisplayColumns.Block3Splitter,
            LineItemDisplayColumns.LineItemControlMessage, LineItemDisplayColumns.Remove
        };

        /// <param name="addAllColumns">true fills the list with every column, none shown yet.</param>
        public WPFLineItemDisplayColumnList(bool addAllColumns)
        {
            if (addAllColumns)
            {
                foreach (LineItemDisplayColumns column in s_eDisplayOrder)
                    Add(column, new WPFLineItemDisplayColumn(column));
            }
        }

        /// <summary>The columns shown, in the same order.</summary>
        public WPFLineItemDisplayColumnList Visible
        {
            get
            {
                var visible = new WPFLineItemDisplayColumnList(false);
                foreach (WPFLineItemDisplayColumn column in Values)
                {
                    if (column.Visible)
                        visible.Add(column.LineItemDisplayColumn, column);
                }
                return visible;
            }
        }
    }
}
