using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Use counts of preferences, by preference name, for performance records.
    /// </summary>
    public class PreferenceTotalsInfoList : Dictionary<string, int>
    {
    }
}
