// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Kind of call-size measurement.</summary>
    public enum MeasurementTypes
    {
        CallWidth,
        CallHeight,
        eCallWidth = CallWidth,
        eCallHeight = CallHeight
    }
}
