// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Parameters for constructing a base look.</summary>
    [Serializable]
    public class ConstructBaseLookParameters
    {
        public int BaseLookId { get; set; }
        public int UnitCount { get; set; }
        public string Name { get; set; }
        public object Configuration { get; set; }
        public object PossibleRatios { get; set; }
    }
}
