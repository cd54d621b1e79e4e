// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A nomenclature version.</summary>
    [Serializable]
    public class NomenclatureVersion
    {
        /// <summary>
        /// Backend names identify the nomenclature and its version, and WindowSetID ties the
        /// version to one window set; VersionDisplayName and WindowSetDisplayName are separate
        /// display texts.
        /// </summary>
        public string NomenclatureBackendName { get; set; }
        public int WindowSetID { get; set; }
        public string VersionBackendName { get; set; }
        public DateTime EffectiveFrom { get; set; }
        public string VersionDisplayName { get; set; }
        public string WindowSetDisplayName { get; set; }
        public int NomenclatureID { get; set; }
        /// <summary>
        /// Left unset, Role is Applied, the first member of NomenclatureRoles.
        /// </summary>
        public ZALDETIA.ParadigmPlus.NomenclatureRoles Role { get; set; }
        public int RootNodeID { get; set; }
    }
}
