// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Tags of product-tree nodes.</summary>
    [Serializable]
    public class TreeTagList : List<TreeTag>
    {
        public int Count { get; set; }

        /// <summary>Reads the tags of a tree node: "name=value" pairs separated by ';'.</summary>
        public void LoadSerialization(string Tags)
        {
            Clear();
            foreach (string sPair in (Tags ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = sPair.IndexOf('=');
                Add(new TreeTag { Name = i < 0 ? sPair : sPair.Substring(0, i), Value = i < 0 ? string.Empty : sPair.Substring(i + 1) });
            }
        }
    }
}
