// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Kind of unit added to a window group.</summary>
    public enum EUnitType
    {
        Window,
        Custom,
        eFloorUnit
    }
}
