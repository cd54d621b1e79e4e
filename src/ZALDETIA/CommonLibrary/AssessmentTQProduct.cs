// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>An assessment product.</summary>
    [Serializable]
    public class AssessmentTQProduct
    {
        public int NomenclatureID { get; set; }
        public string NomenclatureBackendName { get; set; }
        public string NomenclatureDisplayName { get; set; }
        public int StepSetID { get; set; }
        public bool Enabled { get; set; }
        public int ProductId { get; set; }
        public int WSID { get; set; }
        public string WSDisplayName { get; set; }
        public byte[] Icon { get; set; }
    }
}
