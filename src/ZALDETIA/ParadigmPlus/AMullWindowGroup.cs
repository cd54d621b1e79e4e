// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A mulled window group of a PK library.</summary>
    public abstract class AMullWindowGroup
    {
        public AVSAWrapping WrappingDLL { get; set; }
        public AVSACommon CommonDLL { get; set; }
        public int WrapID { get; set; }
        public ZALDETIA.ParadigmPlus.Data.IDataAccess DataAccess { get; set; }
        public object ConfigNameValues { get; set; }
        public ZALDETIA.User.clsUser UserObject { get; set; }
        public string UserSecurityXML { get; set; }
        public System.Guid ID { get; set; }
        public object LibraryObject { get; set; }
        public object paradigmPerformanceList { get; set; }
        public List<AWindow> Windows { get; set; }
        /// <summary>The number of the quote line the group becomes.</summary>
        public int LineNumber { get; set; }
        /// <summary>The mull window groups mulled into this one.</summary>
        public MullWindowGroupList Children { get; set; } = new MullWindowGroupList();
        /// <summary>Lead time (days) of the unit, and of its purchased parts, as the PK library works them out.</summary>
        public int LeadTime { get; set; }
        public int PurchasingLeadTime { get; set; }

        /// <summary>
        /// The drawing primes of the mulled group, for a drawing section or the whole unit: those
        /// of its windows (each window of the PK library draws itself).
        /// </summary>
        public virtual ZALDETIA.Controls.RenderControl.Primes.PrimeContainerList GetPrimeContainers(ZALDETIA.ParadigmPlus.BusinessLogic.DrawingSection Section)
        {
            ZALDETIA.Controls.RenderControl.Primes.PrimeContainerList lPrimes = new ZALDETIA.Controls.RenderControl.Primes.PrimeContainerList();
            foreach (AWindow oWindow in Windows ?? new List<AWindow>())
            {
                lPrimes.AddRange(oWindow.GetPrimeContainers());
            }
            return lPrimes;
        }

        public virtual ZALDETIA.Controls.RenderControl.Primes.PrimeContainerList GetPrimeContainers()
        {
            return GetPrimeContainers(null);
        }
    }
}
