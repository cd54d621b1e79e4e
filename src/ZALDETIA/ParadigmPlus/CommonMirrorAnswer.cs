// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Answer of the mirror question of a mull.</summary>
    public enum CommonMirrorAnswer
    {
        No,
        Yes
    }
}
