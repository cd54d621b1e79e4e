// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A room answer.</summary>
    [Serializable]
    public class AnswerInt : Answer
    {
        /// <summary>
        /// Integer ID of the room answer; AnswerList.AnswerWithID(int) does not read it, as that
        /// lookup matches only ExtensibleMullAnswer.IntID.
        /// </summary>
        public int AnswerID { get; set; }
        /// <summary>
        /// These redeclare same-named Answer properties and hide them, so code reading an AnswerInt
        /// through an Answer reference, such as AnswerList lookups, sees the base values.
        /// </summary>
        public bool Visible { get; set; }
        public bool DefaultVisible { get; set; }
        public System.Guid ID { get; set; }
        public string DisplayName { get; set; }
        public int Order { get; set; }
        public string HelpImage { get; set; }
        public string HelpDescription { get; set; }
        public string BackendName { get; set; }
        public float FloatValue { get; set; }
        public string StringValue { get; set; }
    }
}
