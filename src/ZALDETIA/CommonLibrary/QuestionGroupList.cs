// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Question groups.</summary>
    [Serializable]
    public class QuestionGroupList : List<QuestionGroup>
    {

        /// <summary>A copy of the list (the groups themselves are shared).</summary>
        public object Clone()
        {
            QuestionGroupList oClone = new QuestionGroupList();
            oClone.AddRange(this);
            return oClone;
        }

        /// <summary>The item with the ID (null when there is none).</summary>
        public QuestionGroup this[Guid ID]
        {
            get { return Find(o => o.ID == ID); }
        }

        /// <summary>The group with the backend name, or null.</summary>
        public QuestionGroup this[string BackendName]
        {
            get
            {
                foreach (QuestionGroup oGroup in this)
                {
                    if (string.Equals(oGroup.BackendName, BackendName, StringComparison.OrdinalIgnoreCase))
                    {
                        return oGroup;
                    }
                }
                return null;
            }
        }
    }
}
