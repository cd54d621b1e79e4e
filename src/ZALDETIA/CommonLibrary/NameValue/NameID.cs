// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>A name with an ID.</summary>
    [Serializable]
    public class NameID
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
