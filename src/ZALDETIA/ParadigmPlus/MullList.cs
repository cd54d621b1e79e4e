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

        /// <summary>The mulls of this list that are also in Other.</summary>
        public MullList SetIntersection(MullList Other)
        {
            MullList lBoth = new MullList();
            foreach (Mull oMull in this)
            {
                if (Other.Contains(oMull) && !lBoth.Contains(oMull))
                {
                    lBoth.Add(oMull);
                }
            }
            return lBoth;
        }
    }
}
