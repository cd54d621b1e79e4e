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
        public int Count { get; set; }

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
    }
}
