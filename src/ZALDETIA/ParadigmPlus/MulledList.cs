using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>The units on one side of a mull.</summary>
    public class MulledList : List<IMulled>
    {
        /// <summary>Adds the units not already in the list.</summary>
        public void AddRangeUnique(IEnumerable<IMulled> Units)
        {
            foreach (IMulled oUnit in Units)
            {
                if (!Contains(oUnit))
                {
                    Add(oUnit);
                }
            }
        }
    }
}
