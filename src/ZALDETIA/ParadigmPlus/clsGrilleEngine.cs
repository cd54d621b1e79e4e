// Missing type of the catalogue data layer (part 014), written from its callers: the generic GrilleEngine
// the data layer makes when the PK supplies no class of its own. It adds no behaviour to the base.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class clsGrilleEngine : AGrilleEngine
    {
        public override void SetupSteps()
        {
        }

        public override void ApplyGrilles()
        {
        }

        public override void ApplyGrilleAppToWindow(AWindow Window, AGrilleApp GrilleApp)
        {
        }

        public override void ApplyGrillePatternToWindow(AWindow Window, AGrillePattern GrillePattern)
        {
        }
    }
}
