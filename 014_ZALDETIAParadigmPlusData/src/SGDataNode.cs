// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>A stained glass data node.</summary>
    [Serializable]
    public class SGDataNode
    {
        public SGDataNode()
        {
        }

        public SGDataNode(string Name, string Value)
        {
            this.Name = Name;
            this.Value = Value;
        }

        public List<SGDataNode> Entries { get; set; }
        public string Name { get; set; }
        public bool DataExist { get; set; }
        public Bitmap Picture { get; set; }
        public string Value { get; set; }
    }
}
