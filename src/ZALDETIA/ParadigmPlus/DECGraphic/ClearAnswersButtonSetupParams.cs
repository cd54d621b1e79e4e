// Missing type of part 016 (the WPF configurator controls), written from its callers.
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>What decides whether the configurator offers to restore the answers a "clear answers" removed.</summary>
    public class ClearAnswersButtonSetupParams
    {
        public ClearAnswersButtonSetupParams(bool ClearAnswers, bool IsSubconfigurator, bool ForceHide, ConfigurationSessionContexts Context, bool ReadOnly)
        {
            this.ClearAnswers = ClearAnswers;
            this.IsSubconfigurator = IsSubconfigurator;
            this.ForceHide = ForceHide;
            this.Context = Context;
            this.ReadOnly = ReadOnly;
        }

        public bool ClearAnswers { get; private set; }
        public bool IsSubconfigurator { get; private set; }
        public bool ForceHide { get; private set; }
        public ConfigurationSessionContexts Context { get; private set; }
        public bool ReadOnly { get; private set; }
    }
}
