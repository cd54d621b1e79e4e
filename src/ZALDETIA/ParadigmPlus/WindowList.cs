// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Windows.</summary>
    public class WindowList : List<AWindow>
    {
        public WindowList()
        {
        }
        public WindowList(int Capacity) : base(Capacity)
        {
        }

        /// <summary>The units of the list and, below each, its own sub units (depth first).</summary>
        public WindowList GetAllSubUnits()
        {
            WindowList lAll = new WindowList();
            foreach (AWindow oWindow in this)
            {
                lAll.Add(oWindow);
                if (oWindow.SubUnits != null)
                {
                    lAll.AddRange(oWindow.SubUnits.GetAllSubUnits());
                }
            }
            return lAll;
        }
    }
}
