using System.Collections.Generic;

namespace ZALDETIA.PartsConfigurator
{
    /// <summary>
    /// The parts a search found, from every parts database.
    /// </summary>
    public class PartSearchResults : List<Part>
    {
    }
}
