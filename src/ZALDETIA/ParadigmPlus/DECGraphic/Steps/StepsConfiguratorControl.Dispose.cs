// Missing piece of StepsConfiguratorControl (part 016), written from its other pieces: the IDisposable member it declares.
using System;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    public partial class StepsConfiguratorControl
    {
        /// <summary>Lets go of the session's questions when the host closes the step-by-step configurator.</summary>
        public void Dispose()
        {
            stackPanelQuestions.Children.Clear();
            GC.SuppressFinalize(this);
        }
    }
}
