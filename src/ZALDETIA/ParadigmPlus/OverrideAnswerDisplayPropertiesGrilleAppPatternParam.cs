// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
// Parameters of a hook of the PK library (AVSALibrary); the library reads and sets them.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A grille type or pattern answer whose display the library may override.</summary>
    public class OverrideAnswerDisplayPropertiesGrilleAppPatternParam
    {
        public AWindowGroup WindowGroup { get; set; }
        public object OverriddenAnswerDisplayProperties { get; set; }
        public int GAI { get; set; }
        public int GPI { get; set; }
        public AWindow Window { get; set; }
    }
}
