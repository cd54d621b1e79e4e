// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Window sets.</summary>
    public class WindowSetList : List<AWindowset>
    {


        public WindowSetList()
        {
        }

        public WindowSetList(IEnumerable<AWindowset> WindowSets) : base(WindowSets)
        {
        }
    }
}
