// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>How units of a window group are stacked.</summary>
    public enum StackingTypes
    {
        Stack,
        NextTo,
        Band,
        HWide,
        VWide,
        XWide,
        WideUnit,
        Custom,
        StandardAlignment,
        CustomAlignment
    }
}
