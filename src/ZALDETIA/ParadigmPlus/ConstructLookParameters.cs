// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Parameters for constructing a look.</summary>
    [Serializable]
    public class ConstructLookParameters
    {
        public int LookId { get; set; }
        public object Configuration { get; set; }
        public object MinWidth { get; set; }
        public object MaxWidth { get; set; }
        public object MinHeight { get; set; }
        public object MaxHeight { get; set; }
        public object BaseLooks { get; set; }
        public object PossibleRatios { get; set; }
    }
}
