// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Configurator questions.</summary>
    [Serializable]
    public class QuestionList : ZALDETIA.CommonLibrary.ZALDETIAArrayList3
    {

        /// <summary>The item with the ID (null when there is none).</summary>
        public ZALDETIA.CommonLibrary.Question this[Guid ID]
        {
            get
            {
                foreach (ZALDETIA.CommonLibrary.Question oQuestion in this)
                {
                    if (oQuestion.QuestionID == ID)
                    {
                        return oQuestion;
                    }
                }
                return null;
            }
        }

        /// <summary>Adds the questions of Other that this list does not have (by ID).</summary>
        public void Merge(QuestionList Other)
        {
            if (Other == null)
            {
                return;
            }
            foreach (ZALDETIA.CommonLibrary.Question oQuestion in Other)
            {
                if (this[oQuestion.QuestionID] == null)
                {
                    Add(oQuestion);
                }
            }
        }

        public new ZALDETIA.CommonLibrary.Question this[int Index]
        {
            get { return (ZALDETIA.CommonLibrary.Question)base[Index]; }
            set { base[Index] = value; }
        }
        /// <summary>The visible questions of the list.</summary>
        public List<Question> VisibleQuestions
        {
            get
            {
                List<Question> lResult = new List<Question>();
                foreach (Question oQuestion in this)
                {
                    if (oQuestion.Visible)
                    {
                        lResult.Add(oQuestion);
                    }
                }
                return lResult;
            }
        }
        /// <summary>The visible multiple-choice questions whose current answer is missing or hidden.</summary>
        public List<Question> QuestionsWithInvalidAnswers
        {
            get
            {
                List<Question> lResult = new List<Question>();
                foreach (Question oQuestion in this)
                {
                    if (oQuestion.Visible && oQuestion.IsMultiChoice() && (oQuestion.CurrentAnswer == null || !oQuestion.CurrentAnswer.Visible))
                    {
                        lResult.Add(oQuestion);
                    }
                }
                return lResult;
            }
        }

        /// <summary>Enumerates the list as questions.</summary>
        public new IEnumerator<ZALDETIA.CommonLibrary.Question> GetEnumerator()
        {
            foreach (object oItem in (System.Collections.ArrayList)this)
            {
                yield return (ZALDETIA.CommonLibrary.Question)oItem;
            }
        }

        /// <summary>The question with the backend name, or null.</summary>
        public ZALDETIA.CommonLibrary.Question this[string BackendName]
        {
            get
            {
                foreach (ZALDETIA.CommonLibrary.Question oQuestion in this)
                {
                    if (string.Equals(oQuestion.BackendName, BackendName, StringComparison.OrdinalIgnoreCase))
                    {
                        return oQuestion;
                    }
                }
                return null;
            }
        }
    }
}
