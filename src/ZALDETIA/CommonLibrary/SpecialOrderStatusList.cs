using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The configured special order statuses.
    /// </summary>
    public class SpecialOrderStatusList : List<SpecialOrderStatusInfo>
    {
        /// <summary>The ID of the default status of that kind; 0 when there is none.</summary>
        public int DefaultStatusID(SpecialOrderTypes Type)
        {
            SpecialOrderStatusInfo oStatus = Find(s => s.Type == Type && s.IsDefault);
            return oStatus == null ? 0 : oStatus.ID;
        }

        /// <summary>The ID of the status with that name (case ignored); 0 when there is none.</summary>
        public int FindSpecialOrderID(string Name)
        {
            SpecialOrderStatusInfo oStatus = Find(s => string.Equals(s.Name, Name, StringComparison.OrdinalIgnoreCase));
            return oStatus == null ? 0 : oStatus.ID;
        }
    }
}
