// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A configurator the program hosts for a brand.</summary>
    public interface IConfigurator
    {
        /// <summary>Applies a global series change to one line (a serialized GlobalChangesSeriesParameters, returned with its results).</summary>
        bool ApplyGlobalChangesSeries(ref string Params);

    }
}
