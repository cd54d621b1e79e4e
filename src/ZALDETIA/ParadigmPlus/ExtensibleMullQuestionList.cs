// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Extensible mull questions.</summary>
    [Serializable]
    public class ExtensibleMullQuestionList : List<ExtensibleMullQuestion>
    {
        /// <summary>The question of the name (backend or display name), or null.</summary>
        public ExtensibleMullQuestion this[string Name]
        {
            get
            {
                return Find(q => string.Equals(q.BackendName, Name, StringComparison.OrdinalIgnoreCase))
                    ?? Find(q => string.Equals(q.DisplayName, Name, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
