// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.DoorModels
{
    /// <summary>A door model.</summary>
    [Serializable]
    public class DoorModel
    {
        public DoorModelPresetList Presets { get; set; }
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public string BackendName { get; set; }
    }
}
