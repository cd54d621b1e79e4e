// Missing type of the configurator business logic (part 012), written from its caller
// (WindowAndDoorConfigurator.GetPrimeContainers): the drawing sections a window group offers.
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>The drawing sections of a window group.</summary>
    public class DrawingSectionList : List<DrawingSection>
    {
        /// <summary>The first section with that DrawMe number, or null.</summary>
        public DrawingSection FindByDrawMeNumber(int DrawMeNumber)
        {
            return Find(oSection => oSection.DrawMeNumber == DrawMeNumber);
        }
    }
}
