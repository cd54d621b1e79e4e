// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A mull option.</summary>
    [Serializable]
    public class MullOption
    {
        public bool Visible { get; set; }
        /// <summary>
        /// An int: Mull.QuestionsForSelectedOption keeps the questions whose MullOptionID equals
        /// this value.
        /// </summary>
        public int MullID { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Mull selects the option whose BackendName equals its current answer's, ignoring case.
        /// With duplicate names, the first in MullOptions wins.
        /// </summary>
        public string BackendName { get; set; }
        public object Orientation { get; set; }
        public bool? ActiveProductGroup { get; set; }
        public ZALDETIA.CommonLibrary.ProductGroups.FilteringTypes FilterType { get; set; }
        public string HelpImage { get; set; }
        public string HelpDescription { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until set.
        /// </summary>
        public List<Guid> MullValueIDs { get; set; }
    }
}
