using System.Windows.Controls;

namespace PartSelectorUI
{
    /// <summary>
    /// The part selector's filter tree (expanderFilterTree of PartsMainControl).
    /// </summary>
    public class FilterPartsTree : UserControl
    {
    }
}
