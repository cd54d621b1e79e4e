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

        /// <summary>Adds the mulls of Other that this list does not hold yet.</summary>
        public void AddRangeUnique(IEnumerable<Mull> Other)
        {
            foreach (Mull oMull in Other)
            {
                if (!Contains(oMull))
                {
                    Add(oMull);
                }
            }
        }

        /// <summary>The mulls of this list with the orientation.</summary>
        public MullList FilterByOrientation(MullOrientations Orientation)
        {
            MullList lResult = new MullList();
            lResult.AddRange(FindAll(oMull => oMull.MullOrientation == Orientation));
            return lResult;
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
