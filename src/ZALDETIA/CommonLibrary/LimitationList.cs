// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Limitations of a window.</summary>
    public class LimitationList : List<Limitations>
    {
        public LimitationList()
        {
        }
        public LimitationList(int Capacity) : base(Capacity)
        {
        }
    }
}
