namespace ZALDETIA.CommonLibrary.CentralizedProductFiltering
{
    using System;

    /// <summary>
    /// Just a flattened out CentralizedProductFilterRule class that's easier to work with from
    /// a data grid view (for admin purposes).  There's not much code-based lookup you can do
    /// with the descriptions, but it's easier to see in the admin screen.
    /// </summary>
    public class CentralizedProductFilterRuleForAdmin
    {
        /// <summary>
        /// RuleID -1 and today's dates are the same defaults CentralizedProductFilterRule uses.
        /// </summary>
        public CentralizedProductFilterRuleForAdmin()
        {
            this.RuleID = -1;
            this.RuleOrder = 0;
            this.TargetActionDescription = string.Empty;
            this.ConditionDescription = string.Empty;
            this.ClientHierarchyID = -1;
            this.AllClients = false;
            this.EffectiveDate = DateTime.Today;
            this.EndDate = DateTime.Today;
        }


        /// <summary>
        /// ID of the rule in the database
        /// </summary>
        public int RuleID { get; set; }


        /// <summary>
        /// Rule Execution Order
        /// </summary>
        public int RuleOrder { get; set; }


        /// <summary>
        /// Description of the Target Object of the Action taken
        /// </summary>
        public string TargetActionDescription { get; set; }


        /// <summary>
        /// Description of the Conditions for which you want to filter.
        /// </summary>
        public string ConditionDescription { get; set; }


        /// <summary>
        /// ID of the client hierarchy containing the group or client for which you want to filter
        /// </summary>
        public int ClientHierarchyID { get; set; }


        /// <summary>
        /// Is this rule for all clients?
        /// </summary>
        public bool AllClients { get; set; }


        /// <summary>
        /// Start date of effectiveness of the filter.
        /// </summary>
        public DateTime EffectiveDate { get; set; }


        /// <summary>
        /// End date (exclusive) of effectiveness of the filter.
        /// </summary>
        public DateTime EndDate { get; set; }
    }
}
