// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Nomenclature roles.</summary>
    public enum NomenclatureRoles
    {
        Applied,
        Assessment,
        GuidedProductSelection,
        ProductSelectionDefaults,
        Source,
        // named by the WPF configurator controls (016)
        NotSet,
        Search,
        Target
    }
}
