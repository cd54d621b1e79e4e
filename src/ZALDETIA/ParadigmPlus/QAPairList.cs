// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Question/answer pairs.</summary>
    [Serializable]
    public class QAPairList : List<QAPair>
    {

        public QAPairList()
        {
        }

        public QAPairList(int Capacity) : base(Capacity)
        {
        }

        public QAPairList(IEnumerable<QAPair> Pairs) : base(Pairs)
        {
        }
    }
}
