// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic.SavedState
{
    /// <summary>When a session started from a window set enters configuration.</summary>
    public enum InitiateSessionFromWindowSetWhenToEnterConfigurationMode
    {
    }
}
