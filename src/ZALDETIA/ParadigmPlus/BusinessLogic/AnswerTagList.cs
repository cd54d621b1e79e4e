// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Answers as shown to the user.</summary>
    public class AnswerTagList : List<AnswerTag>
    {
        /// <summary>Any answer of the list shows marketing text (the tiles then leave room for it).</summary>
        public bool HasMarketingText()
        {
            foreach (AnswerTag oAnswer in this)
            {
                if (oAnswer.MarketingTextDefinedRespectingOverrides())
                    return true;
            }
            return false;
        }

        public AnswerTagList()
        {
        }
        public AnswerTagList(IEnumerable<AnswerTag> Answers) : base(Answers)
        {
        }
    }
}
