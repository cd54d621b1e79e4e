// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Parameters of an entry door slab lookup.</summary>
    [Serializable]
    public class EntryDoorSlabDefinitionLookupParameters
    {
        public int GroupId { get; set; }

        /// <summary>A cache key made of the call width and height answers and the group.</summary>
        public string GetKey()
        {
            return string.Join("|", CallWidth == null ? string.Empty : CallWidth.ID.ToString(), CallHeight == null ? string.Empty : CallHeight.ID.ToString(), GroupId.ToString());
        }

        public Answer CallWidth { get; set; }
        public Answer CallHeight { get; set; }
    }
}
