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
        public object CallWidth { get; set; }
        public object CallHeight { get; set; }
        public int GroupId { get; set; }
    }
}
