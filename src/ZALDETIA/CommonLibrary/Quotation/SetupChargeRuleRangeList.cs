using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The price ranges of a setup charge rule.
    /// </summary>
    public class SetupChargeRuleRangeList : List<SetupChargeRuleRange>
    {
        /// <summary>The range holding the value; null when none does.</summary>
        public SetupChargeRuleRange GetSetupChargeRuleRange(int Value)
        {
            return Find(r => Value >= r.Minimum && Value <= r.Maximum);
        }
    }
}
