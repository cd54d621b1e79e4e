// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Mulls.</summary>
    [Serializable]
    public class MullList : List<Mull>
    {
        public MullList()
        {
        }

        public MullList(int Capacity)
            : base(Capacity)
        {
        }
    }
}
