// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A special order line as the special order list shows it.</summary>
    public class SpecialOrderDisplay
    {
        /// <summary>
        /// The Guid properties read Guid.Empty until they are set.
        /// </summary>
        public Guid ClientID { get; set; }
        public Guid LineItemID { get; set; }
        public Guid LineItemMasterID { get; set; }
        public int LineNumber { get; set; }
        public int MasterNumber { get; set; }
        public int ItemID { get; set; }
        public Guid QuoteID { get; set; }
        public string QuoteNumber { get; set; }
        /// <summary>
        /// The property has the same name as its enum type, which C# allows; a new instance reads
        /// Open, the enum's first member and so its zero value.
        /// </summary>
        public SpecialOrderStatus SpecialOrderStatus { get; set; }
        public Guid UserID { get; set; }
        /// <summary>
        /// These dates are not nullable, so a date that was never set reads DateTime.MinValue.
        /// </summary>
        public DateTime FirstSentToEngineeringDate { get; set; }
        public DateTime EngineeringDate { get; set; }
        public DateTime OrderDate { get; set; }
        public Guid AssignedToUserID { get; set; }
        public Guid OwnerUserID { get; set; }
        public string Token { get; set; }
        public SpecialOrderWorkStatuses SpecialOrderWorkStatus { get; set; }
        public int Approval { get; set; }
        public string Description { get; set; }
        public string UserComments { get; set; }
    }
}
