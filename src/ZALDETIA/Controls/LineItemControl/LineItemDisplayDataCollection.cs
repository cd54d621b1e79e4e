using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The rows of the line-item list in display order: a row per line master, followed by rows
    /// of its line items when it has several.
    /// </summary>
    public class LineItemDisplayDataCollection : ObservableCollection<LineItemDisplayData>
    {
        /// <summary>The row of the line item; null when none shows it.</summary>
        public LineItemDisplayData FindLineItem(Guid LineItemID)
        {
            return this.FirstOrDefault(d => d.IsLineItem && d.LineItem != null && d.LineItem.LineItemID == LineItemID)
                ?? this.FirstOrDefault(d => d.LineItem != null && d.LineItem.LineItemID == LineItemID);
        }

        /// <summary>The master row of the line master; null when the master is not shown.</summary>
        public LineItemDisplayData FindLineItemMaster(Guid LineItemMasterID)
        {
            return this.FirstOrDefault(d => d.IsLineItemMaster && d.LineItemMaster.LineItemMasterID == LineItemMasterID);
        }
    }
}
