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
            this.Entries = new List<string>();
            this.Value = Value;
        }

        public List<string> Entries { get; set; }
        public string Name { get; set; }
        public bool DataExist { get; set; }
        public Bitmap Picture { get; set; }
        public string Value { get; set; }

        /// <summary>The stained-glass data of the node (as GetSGSerialization gives it).</summary>
        public string SGData { get; set; }

        /// <summary>The names of the child entries, one a line.</summary>
        public string GetEntriesSerialization()
        {
            return string.Join("\n", Entries ?? new List<string>());
        }

        public void LoadEntriesSerialization(string Data)
        {
            Entries = new List<string>((Data ?? string.Empty).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            DataExist = Entries.Count > 0;
        }

        public string GetSGSerialization()
        {
            return SGData ?? string.Empty;
        }

        public void LoadSGSerialization(string Data)
        {
            SGData = Data;
        }
    }
}
