// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.Controls.RenderControl.Primes;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Mulling sites.</summary>
    public class MullingSiteList : List<MullingSite>
    {
        public MullingSiteList()
        {
        }

        /// <summary>What may be mulled at the sites: for each site, its side of the existing windowset.</summary>
        public StackingInclusionFilterList GetInclusionFilters()
        {
            StackingInclusionFilterList oFilters = new StackingInclusionFilterList();
            foreach (MullingSite oSite in this)
            {
                oFilters.Add(new StackingInclusionFilter
                {
                    Side = oSite.Side,
                    ExistingWSID = oSite.WindowSet == null ? 0 : oSite.WindowSet.WSID,
                    UseStandardInclusionsTable = true
                });
            }
            return oFilters;
        }

        public MullingSiteList(int Capacity) : base(Capacity)
        {
        }

        /// <summary>The site of the ID (that of its drawing), or null.</summary>
        public MullingSite FindByID(Guid ID)
        {
            return Find(oSite => oSite.ID == ID);
        }

        /// <summary>The drawings of all the sites.</summary>
        public PrimeContainerList GetPrimeContainers(bool Highlight, ParadigmPlusAppConfig AppConfig)
        {
            PrimeContainerList lPrimes = new PrimeContainerList();
            foreach (MullingSite oSite in this)
            {
                lPrimes.Add(oSite.GetPrimeContainer(Highlight, AppConfig));
            }
            return lPrimes;
        }
    }
}
