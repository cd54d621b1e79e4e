// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Answers of a question.</summary>
    [Serializable]
    public class AnswerList : List<Answer>
    {

        /// <summary>The answer with the ID, or null.</summary>
        public Answer AnswerWithID(Guid ID)
        {
            return Find(a => a.ID == ID);
        }

        /// <summary>The answer with the (integer) ID of an extensible mull answer, or null.</summary>
        public Answer AnswerWithID(int ID)
        {
            return Find(a => a is ExtensibleMullAnswer && ((ExtensibleMullAnswer)a).IntID == ID);
        }

        /// <summary>The answer with the ID, or null.</summary>
        public Answer this[Guid ID]
        {
            get { return AnswerWithID(ID); }
        }

        /// <summary>Inserts the answer before the first answer of a higher Order.</summary>
        public void InsertInOrder(Answer Answer)
        {
            int iIndex = FindIndex(a => a.Order > Answer.Order);
            if (iIndex < 0)
            {
                Add(Answer);
            }
            else
            {
                Insert(iIndex, Answer);
            }
        }

        public AnswerList()
        {
        }

        public AnswerList(int Capacity) : base(Capacity)
        {
        }

        /// <summary>The answer with the backend name, or null.</summary>
        public Answer this[string BackendName]
        {
            get { return Find(a => string.Equals(a.BackendName, BackendName, StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
