// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Dimensions.</summary>
    [Serializable]
    public class DimensionList : List<Dimension>
    {

        /// <summary>Adds the dimensions of Other that this list does not have (by measurement kind and name).</summary>
        public void Merge(DimensionList Other)
        {
            if (Other == null)
            {
                return;
            }
            foreach (Dimension oDimension in Other)
            {
                if (!Exists(d => d.MeasurementKind == oDimension.MeasurementKind && d.BackendName == oDimension.BackendName))
                {
                    Add(oDimension);
                }
            }
        }

        /// <summary>The first dimension of the kind, or null.</summary>
        public Dimension FindByType(MeasurementTypes MeasurementType)
        {
            return Find(d => d.MeasurementKind == MeasurementType);
        }

        /// <summary>The item with the ID (null when there is none).</summary>
        public Dimension this[Guid ID]
        {
            get { return Find(o => o.DimensionID == ID); }
        }

        public object Clone()
        {
            DimensionList lCopy = new DimensionList();
            foreach (Dimension oDimension in this)
            {
                lCopy.Add(oDimension.Clone());
            }
            return lCopy;
        }

        public DimensionList()
        {
        }

        public DimensionList(int Capacity) : base(Capacity)
        {
        }

        /// <summary>The dimension with the backend name, or null.</summary>
        public Dimension this[string BackendName]
        {
            get { return Find(d => string.Equals(d.BackendName, BackendName, StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
