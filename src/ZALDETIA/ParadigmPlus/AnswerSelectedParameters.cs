// Missing type of the configurator engine (PK library hook parameters), written from its callers in the WPF configurator controls (016).
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>An answer the user picked; the library says whether the questions must be asked again.</summary>
    public class AnswerSelectedParameters
    {
        public AWindowGroup WindowGroup { get; set; }
        public Question Question { get; set; }
        public Answer Answer { get; set; }
        public bool RequestionRequired { get; set; }
    }
}
