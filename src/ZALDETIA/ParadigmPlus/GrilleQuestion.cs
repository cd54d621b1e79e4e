// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>The grille type or grille pattern question of a window's grille questions.</summary>
    [Serializable]
    public class GrilleQuestion
    {
        public string DisplayName { get; set; }
        public string BackendName { get; set; }
        public bool Visible { get; set; }
    }
}
