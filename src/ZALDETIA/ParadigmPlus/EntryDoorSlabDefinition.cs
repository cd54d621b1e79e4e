// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>An entry door slab.</summary>
    [Serializable]
    public class EntryDoorSlabDefinition
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string ImageFileName { get; set; }
        /// <summary>
        /// CallWidth and CallHeight start null until they are assigned.
        /// </summary>
        public Answer CallWidth { get; set; }
        public Answer CallHeight { get; set; }
        /// <summary>
        /// Both answer lists start empty rather than null, so a new definition can be iterated or
        /// added to without a null check.
        /// </summary>
        public ZALDETIA.ParadigmPlus.GenericQuestionToAnswerList GlassQuestionsAnswers { get; set; } = new ZALDETIA.ParadigmPlus.GenericQuestionToAnswerList();
        public ZALDETIA.ParadigmPlus.GenericQuestionToAnswerList QuestionsAnswers { get; set; } = new ZALDETIA.ParadigmPlus.GenericQuestionToAnswerList();
    }
}
