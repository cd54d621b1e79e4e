using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The hash code of each line (by LineItemMasterID) as the server last stored it, handed to a save so
    /// that only changed lines are sent.
    /// </summary>
    public class LineItemMasterHashCodeList : Dictionary<Guid, string>
    {
    }
}
