// Missing type of the attribute display (read by 034's attribute display form), written from its callers.
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>One line of the quote in the attribute display, with the attributes of its unit.</summary>
    public class AttributeDisplayRow
    {
        public AttributeDisplayRow()
        {
            AttributeDisplay = new List<AttributeDisplayRecord>();
        }

        /// <summary>
        /// The line's number as shown: "master-item" (e.g. "3-2"), the master's number alone for a
        /// unit's parent row, or the item number padded to three digits for the units under it.
        /// </summary>
        public string LineNumber { get; set; }

        /// <summary>0 for a unit's parent row; sub lines are one level deeper than their line.</summary>
        public int Level { get; set; }

        /// <summary>The kind of line (the configurator type behind it).</summary>
        public string UnitType { get; set; }

        public string Description { get; set; }

        public string RoomLocation { get; set; }

        public float Quantity { get; set; }

        public List<AttributeDisplayRecord> AttributeDisplay { get; set; }
    }
}
