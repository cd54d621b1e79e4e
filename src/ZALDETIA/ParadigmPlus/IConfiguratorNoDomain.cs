// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A configurator started in the program's own application domain.</summary>
    public interface IConfiguratorNoDomain
    {

    }
}
