// Missing type of the catalogue data layer (part 014), written from its callers: the look the data
// layer builds from the catalogue when the PK library supplies none.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class Look : ALook<ABaseLook, IStandardSizeRecommendation, IStandardSizeRecommendationAward, IStandardSizeRecommendationCollection>
    {
        public Look(ConstructLookParameters Parameters)
        {
            this.Parameters = Parameters;
        }

        /// <summary>What the look was built from.</summary>
        public ConstructLookParameters Parameters { get; private set; }
    }
}
