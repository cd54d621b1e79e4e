// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A room question.</summary>
    [Serializable]
    public class QuestionInt : ZALDETIA.CommonLibrary.Question
    {
        /// <summary>
        /// Nullable, so the ID can stay unset; check HasValue before using the number.
        /// </summary>
        public int? QuestionID { get; set; }
        public bool Visible { get; set; }
        public bool DefaultVisible { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// QuestionTypes has aliases (eNumerical equals Numeric, ListAnswer equals List), so
        /// comparing by value treats each alias and its target as the same type.
        /// </summary>
        public QuestionTypes QuestionType { get; set; }
        public bool UOMConversion { get; set; }
        public int QuestionOrder { get; set; }
        public string BackendName { get; set; }
        public bool IncludeInAttributeDisplay { get; set; }
        public String DefaultAnswer { get; set; }
        public bool CheckConsistency { get; set; }
        public bool InconsistencyCheckLocked { get; set; }
        public bool HasHelp { get; set; }
        /// <summary>
        /// This auto-property has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public AnswerList Answers { get; set; }
    }
}
