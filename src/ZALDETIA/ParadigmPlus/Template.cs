// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A template.</summary>
    [Serializable]
    public class Template
    {
        public int ID { get; set; }
        public string ImagePath { get; set; }
        public string DisplayName { get; set; }
        public string BackendName { get; set; }
    }
}
