using System.Windows.Controls;

namespace PartSelectorUI
{
    /// <summary>
    /// The list of parts added so far (expanderAddedParts of PartsMainControl).
    /// </summary>
    public class PartsAdded : UserControl
    {
    }
}
