// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Item master extract.</summary>
    [Serializable]
    public class ItemMasterExtract
    {
        /// <summary>
        /// The class has no logic: each member is an auto-property that stays null for text, 0 for
        /// numbers and false for SpecialOrder until a caller sets it.
        /// </summary>
        public string Code { get; set; }
        public float Cost { get; set; }
        public int GroupID { get; set; }
        public string GroupName { get; set; }
        public int ID { get; set; }
        public float LaborCost { get; set; }
        public float OverheadCost { get; set; }
        public bool SpecialOrder { get; set; }
        public float Volume { get; set; }
        public float WasteFactor { get; set; }
        public float Weight { get; set; }
        /// <summary>
        /// ExtraField1 and ExtraField2 are free text held as given; nothing in this type reads or
        /// checks them.
        /// </summary>
        public string ExtraField1 { get; set; }
        public string ExtraField2 { get; set; }
    }
}
