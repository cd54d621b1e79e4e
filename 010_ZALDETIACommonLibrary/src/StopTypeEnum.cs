// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Stop types.</summary>
    public enum StopTypeEnum
    {
        MANDATORY,
        NONE,
        NoStop,
        None,
        StopAlways,
        /// <summary>A line stopped because a product of it was substituted (service orders).</summary>
        stSubstitution
    }
}
