// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>NFRC ratings table column mappings.</summary>
    [Serializable]
    public class NFRCRatingsDynamicTableColumnMappings
    {
        /// <summary>
        /// Leaves every mapping and Columns null and both table type properties at their enum
        /// default, so callers must fill them before reading.
        /// </summary>
        public NFRCRatingsDynamicTableColumnMappings()
        {
        }

        public NFRCRatingsDynamicTableColumnMappings(IEnumerable<string> Columns, NFRCRatingsTableTypes TableType)
        {
            // Copies the sequence into a new list, so later changes to the caller's collection are
            // not seen here; a null Columns throws in the List constructor.
            this.Columns = new List<string>(Columns);
            // Only TableType is set; NFRCRatingsTableType is a separate property and stays at its
            // default.
            this.TableType = TableType;
        }

        public NFRCRatingsTableTypes NFRCRatingsTableType { get; set; }
        public List<KeyValuePair<string, ZALDETIA.CommonLibrary.NFRCFields>> NameToTypeMapping { get; set; }
        /// <summary>
        /// Each forward dictionary has a reverse partner, but nothing here fills or checks them, so
        /// a caller updating one must update the other.
        /// </summary>
        public Dictionary<string, int> CPDManufacturerIdentifierMapping { get; set; }
        public Dictionary<int, string> CPDManufacturerIdentifierReverseMapping { get; set; }
        public Dictionary<string, int> CPDIACodeMapping { get; set; }
        public Dictionary<int, string> CPDIACodeReverseMapping { get; set; }
        public Dictionary<NFRCFields,string> TypeToNameMapping { get; set; }
        public List<string> Columns { get; set; }
        public NFRCRatingsTableTypes TableType { get; set; }
    }
}
