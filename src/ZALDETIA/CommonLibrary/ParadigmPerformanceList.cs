// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Performance data.</summary>
    [Serializable]
    public class ParadigmPerformanceList
    {
        private readonly System.Collections.Generic.List<ParadigmPerformance> m_lCounters = new System.Collections.Generic.List<ParadigmPerformance>();

        /// <summary>Adds a named timing counter to the list (the debug performance view lists them).</summary>
        public ParadigmPerformance AddCounter(string Name, string Description)
        {
            ParadigmPerformance oCounter = new ParadigmPerformance(Name, Description);
            m_lCounters.Add(oCounter);
            return oCounter;
        }
    }
}
