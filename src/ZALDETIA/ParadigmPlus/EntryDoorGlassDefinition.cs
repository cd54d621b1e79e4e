// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>The glass of an entry door slab.</summary>
    [Serializable]
    public class EntryDoorGlassDefinition
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool GlassObject { get; set; }
        public GenericQuestionToAnswerList QuestionsAnswers { get; set; }
        public EntryDoorGlassDefinitionImageList Images { get; set; }
    }
}
