// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>How serious a broken limitation is.</summary>
    public enum LimitationLevels
    {
        Informational,
        Error
    }
}
