// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A ratio.</summary>
    [Serializable]
    public class Ratio
    {
        /// <summary>
        /// Leaves Values null and every other property at its default.
        /// </summary>
        public Ratio()
        {
        }

        /// <summary>
        /// Values keeps a reference to the caller's list, not a copy, so the caller's later changes
        /// to that list show through this ratio.
        /// </summary>
        public Ratio(int ID, string Name, LookConfigurations Configuration, Guid DimensionAnswerID, RatioTypes RatioType, List<float> Values)
        {
            this.ID = ID;
            this.Name = Name;
            this.Configuration = Configuration;
            this.DimensionAnswerID = DimensionAnswerID;
            this.RatioType = RatioType;
            this.Values = Values;
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public LookConfigurations Configuration { get; set; }
        /// <summary>
        /// A Guid, so a ratio built without arguments holds Guid.Empty here, not null.
        /// </summary>
        public Guid DimensionAnswerID { get; set; }
        public RatioTypes RatioType { get; set; }
        public List<float> Values { get; set; }
    }
}
