// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A mull.</summary>
    [Serializable]
    public class Mull
    {
        public Mull()
        {
        }

        public Mull(MullOrientations Orientation)
        {
            this.Orientation = Orientation;
        }

        public List<MullOption> MullOptions { get; set; }
        public System.Collections.Hashtable MullOptionToQuestions { get; set; }
        public ExtensibleMullQuestionList Questions { get; set; }
        public AnswerList Answers { get; set; }
        public Guid MullID { get; set; }
        public float MaxValue { get; set; }
        public float MinValue { get; set; }
        public string DisplayName { get; set; }
        public bool ConvertUOM { get; set; }
        public bool Locked { get; set; }
        public MullTypes MullType { get; set; }
        public object MullTypeAnsweredBy { get; set; }
        public MullQuestionTypes QuestionType { get; set; }
        public int WSID { get; set; }
        public float Value { get; set; }
        public Answer CurrentAnswer { get; set; }
        public object MullValueAnsweredBy { get; set; }
        public object AnsweredBy { get; set; }
        public MullOrientations Orientation { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
        public float StartX { get; set; }
        public float EndX { get; set; }
        public float StartY { get; set; }
        public float EndY { get; set; }
    }
}
