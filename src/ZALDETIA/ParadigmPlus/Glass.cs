// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A glass (lite) of a window, with its questions.</summary>
    [Serializable]
    public class Glass
    {
        public QuestionList Questions { get; set; }
    }
}
