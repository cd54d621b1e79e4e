// Missing type of the catalogue data layer (part 014), written from its callers: the generic VSALibrary
// the data layer makes when the PK supplies no class of its own. It adds no behaviour to the base.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class VSALibrary : AVSALibrary
    {
        public override ALook<ABaseLook, IStandardSizeRecommendation, IStandardSizeRecommendationAward, IStandardSizeRecommendationCollection> ConstructLook(ConstructLookParameters Parameters)
        {
            return default(ALook<ABaseLook, IStandardSizeRecommendation, IStandardSizeRecommendationAward, IStandardSizeRecommendationCollection>);
        }

        public override ABaseLook ConstructBaseLook(ConstructBaseLookParameters Parameters)
        {
            return default(ABaseLook);
        }

        public override void Dispose()
        {
        }
    }
}
