// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A pricing profile: preference groups valid between two dates for the users and clients it is associated with. MinValue/MaxValue dates leave the range open.</summary>
    public class PricingProfile
    {
        public int ProfileID { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public MarkupTypes MarkupType { get; set; }
        public PreferenceGroupList ProfilePreferenceGroups { get; set; }
        public List<PricingProfileAssociation> ProfileAssociations { get; set; }

        public PricingProfile()
        {
            StartDate = DateTime.MinValue;
            EndDate = DateTime.MaxValue;
            ProfilePreferenceGroups = new PreferenceGroupList();
            ProfileAssociations = new List<PricingProfileAssociation>();
        }

        /// <summary>What a profile is associated with; stored as numbers (0 user, 1 client).</summary>
        public enum AssociationTypes
        {
            User = 0,
            Client = 1
        }
    }
}
