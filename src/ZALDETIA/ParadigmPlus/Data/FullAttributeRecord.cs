// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>One attribute-table row with all its keys.</summary>
    [Serializable]
    public class FullAttributeRecord
    {
        public FullAttributeRecord()
        {
        }

        public FullAttributeRecord(int GroupID, string Attr1, string Attr2, string Attr3, string AttrValue)
        {
            this.GroupID = GroupID;
            this.Attr1 = Attr1;
            this.Attr2 = Attr2;
            this.Attr3 = Attr3;
            this.AttrValue = AttrValue;
        }

        public int GroupID { get; set; }
        public string Attr1 { get; set; }
        public string Attr2 { get; set; }
        public string Attr3 { get; set; }
        public string AttrValue { get; set; }
    }
}
