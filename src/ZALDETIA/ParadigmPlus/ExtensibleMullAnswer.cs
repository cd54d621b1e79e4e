// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>An extensible mull answer.</summary>
    [Serializable]
    public class ExtensibleMullAnswer : Answer
    {
        /// <summary>
        /// IntID is nullable, so it can be null while other integers here default to zero.
        /// </summary>
        public int? IntID { get; set; }
        public bool Visible { get; set; }
        public string DisplayName { get; set; }
        public string BackendName { get; set; }
        public string StringValue { get; set; }
        public float FloatValue { get; set; }
        public int Order { get; set; }
        public string HelpImage { get; set; }
        public string HelpDescription { get; set; }
        public string CustomReportValue { get; set; }
        public bool? ActiveProductGroup { get; set; }
        public ZALDETIA.CommonLibrary.ProductGroups.FilteringTypes FilterType { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy of every field, including those inherited from
        /// Answer. Strings and value fields end up equal, but any object a field refers to is
        /// shared by the original and the copy.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
