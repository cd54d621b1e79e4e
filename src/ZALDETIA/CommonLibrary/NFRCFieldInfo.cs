// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>An NFRC field value.</summary>
    [Serializable]
    public class NFRCFieldInfo
    {
        public string Value { get; set; }
        public string ID { get; set; }
    }
}
