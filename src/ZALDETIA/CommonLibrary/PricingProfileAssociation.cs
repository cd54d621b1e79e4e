// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A user or client a pricing profile applies to.</summary>
    public class PricingProfileAssociation
    {
        public Guid AssociationID { get; set; }
        public PricingProfile.AssociationTypes AssociationType { get; set; }
    }
}
