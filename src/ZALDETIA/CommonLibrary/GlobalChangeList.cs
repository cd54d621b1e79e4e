// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Global changes.</summary>
    public class GlobalChangeList : List<GlobalChange>
    {
        public GlobalChangeList()
        {
        }
        public GlobalChangeList(IEnumerable<GlobalChange> Changes) : base(Changes)
        {
        }
    }
}
