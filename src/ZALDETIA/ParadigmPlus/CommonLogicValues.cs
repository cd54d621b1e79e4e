// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Common logic values.</summary>
    public enum CommonLogicValues
    {
        None,
        eNone,
        Unknown,
        Hide,
        Visible,
        // A question the global changes (012) may change while it is hidden.
        GlobalChangesOnly
    }
}
