using System;

namespace ZALDETIA.CommonLibrary.AdvancedSearch
{
    /// <summary>
    /// The extra tables an advanced search must join, as flags; stored by its integer value in
    /// SqlSearchParameters. No join is named by the code here, so only None is defined.
    /// </summary>
    [Flags]
    public enum RequiredJoins
    {
        None = 0
    }
}
