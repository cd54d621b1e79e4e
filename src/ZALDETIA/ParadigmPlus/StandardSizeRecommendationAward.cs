// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A standard size recommendation award.</summary>
    [Serializable]
    public class StandardSizeRecommendationAward : IStandardSizeRecommendationAward
    {
        public StandardSizeRecommendationAward()
        {
        }

        public StandardSizeRecommendationAward(string AwardName, string ImagePath, int AwardType)
        {
            this.AwardName = AwardName;
            this.ImagePath = ImagePath;
            this.AwardType = AwardType;
        }

        public string AwardName { get; set; }
        public string ImagePath { get; set; }
        public int AwardType { get; set; }
    }
}
