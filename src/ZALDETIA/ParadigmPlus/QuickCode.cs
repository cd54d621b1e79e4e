// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A product quick code.</summary>
    [Serializable]
    public class QuickCode
    {
        public string Code { get; set; }
        public System.Guid ID { get; set; }
        /// <summary>
        /// Normal in QuickCodeTypes has the same value as QuickCode, so the two compare equal.
        /// </summary>
        public QuickCodeTypes QuickCodeType { get; set; }
        public bool StopAtLayout { get; set; }
        public int WSID { get; set; }
        public float Height { get; set; }
        public float Width { get; set; }
        public int NumberWide { get; set; }
        public int BrandID { get; set; }
        public string GroupName { get; set; }
        public string Description { get; set; }
        public int TreeID { get; set; }
        /// <summary>
        /// QuickCodeComparer sorts on this first and then on Code, ignoring case. For example,
        /// TreeOrder 1 with code B comes before TreeOrder 2 with code A.
        /// </summary>
        public int TreeOrder { get; set; }
        public string ProductTreeImageRelativePath { get; set; }
        /// <summary>
        /// QuickCodeInTree shows this as the node name and uses Code instead when this is null or
        /// empty.
        /// </summary>
        public string ProductTreeDisplayName { get; set; }
    }
}
