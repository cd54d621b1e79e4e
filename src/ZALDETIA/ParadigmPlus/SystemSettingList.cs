// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>System settings.</summary>
    [Serializable]
    public class SystemSettingList : List<SystemSetting>
    {
    }
}
