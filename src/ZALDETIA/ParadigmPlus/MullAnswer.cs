// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A mull answer.</summary>
    [Serializable]
    public class MullAnswer : Answer
    {
        public System.Guid ID { get; set; }
        public string DisplayName { get; set; }
        public float FloatValue { get; set; }
        /// <summary>
        /// Nullable, so the flag can be left unset as well as true or false.
        /// </summary>
        public bool? ActiveProductGroup { get; set; }
        public ZALDETIA.CommonLibrary.ProductGroups.FilteringTypes FilterType { get; set; }
        public bool Visible { get; set; }
        public MullTypes mullType { get; set; }
        /// <summary>
        /// Mull.QuestionsForSelectedOption compares answer and option backend names with case
        /// ignored.
        /// </summary>
        public string BackendName { get; set; }
        public string HelpImage { get; set; }
        public string HelpDescription { get; set; }
    }
}
