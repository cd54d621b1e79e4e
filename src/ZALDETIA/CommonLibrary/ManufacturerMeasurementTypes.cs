// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Measurement unit of a manufacturer.</summary>
    public enum ManufacturerMeasurementTypes
    {
        Undefined,
        Unknown,
        DecimalInches
    }
}
