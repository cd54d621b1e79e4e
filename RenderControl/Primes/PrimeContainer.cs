using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// One drawing item (a window, a mull, a glass, ...): its layers of primes, its child containers and
    /// how it may be rotated.
    /// </summary>
    [Serializable]
    public class PrimeContainer
    {
        public Guid ID;
        public ArrayList oLayers;
        private PrimeContainerList m_oChildren;

        public PrimeContainer()
        {
            ID = Guid.NewGuid();
            oLayers = new ArrayList();
            m_oChildren = new PrimeContainerList();
            Selectable = true;
            AllowRotation = true;
            ValidRotationAngles = new ArrayList();
        }

        /// <summary>
        /// Whether the container can be picked with the mouse.
        /// </summary>
        public bool Selectable { get; set; }

        /// <summary>
        /// The angle, in degrees clockwise, the container is shown at.
        /// </summary>
        public float RotationAngle { get; set; }

        public bool AllowRotation { get; set; }

        /// <summary>
        /// The angles (float, degrees) this container may be rotated to.
        /// </summary>
        public ArrayList ValidRotationAngles { get; set; }

        /// <summary>
        /// Containers drawn as part of this one.
        /// </summary>
        public PrimeContainerList Children
        {
            get { return m_oChildren; }
            set { m_oChildren = value ?? new PrimeContainerList(); }
        }

        /// <summary>
        /// All the primes of all the layers.
        /// </summary>
        public ArrayList oPrimes
        {
            get
            {
                ArrayList alPrimes = new ArrayList();
                foreach (LayerContainer oLC in oLayers)
                    alPrimes.AddRange(oLC.oPrimes);
                return alPrimes;
            }
        }

        /// <summary>
        /// The bounds of the container's visible primes and children, or RectangleF.Empty when it has none.
        /// </summary>
        public RectangleF GetLimits(bool HideDimensions, bool HideTextPrimes)
        {
            RectangleF oLimits = RectangleF.Empty;
            foreach (LayerContainer oLC in oLayers)
            {
                foreach (object oPrime in oLC.oPrimes)
                {
                    RectangleF oRect;
                    if ((HideDimensions && oPrime is DrawDimensionLine) || (HideTextPrimes && oPrime is DrawText))
                        continue;
                    if (oPrime is IDrawItems)
                        oRect = ((IDrawItems)oPrime).GetThisPrimeRect();
                    else if (oPrime is PrimeContainer)
                        oRect = ((PrimeContainer)oPrime).GetLimits(HideDimensions, HideTextPrimes);
                    else
                        continue;
                    oLimits = Union(oLimits, oRect);
                }
            }
            foreach (PrimeContainer oChild in m_oChildren)
                oLimits = Union(oLimits, oChild.GetLimits(HideDimensions, HideTextPrimes));
            return oLimits;
        }

        private static RectangleF Union(RectangleF a, RectangleF b)
        {
            if (a.IsEmpty && a.Location.IsEmpty)
                return b;
            if (b.IsEmpty && b.Location.IsEmpty)
                return a;
            return RectangleF.Union(a, b);
        }

        /// <summary>
        /// Returns a deep copy: the same IDs and settings with copies of the layers and children.
        /// </summary>
        public PrimeContainer SmartClone()
        {
            PrimeContainer oPC = new PrimeContainer();
            oPC.ID = ID;
            oPC.Selectable = Selectable;
            oPC.RotationAngle = RotationAngle;
            oPC.AllowRotation = AllowRotation;
            oPC.ValidRotationAngles = new ArrayList(ValidRotationAngles);
            foreach (LayerContainer oLC in oLayers)
                oPC.oLayers.Add(oLC.Clone());
            foreach (PrimeContainer oChild in m_oChildren)
                oPC.Children.Add(oChild.SmartClone());
            return oPC;
        }

        /// <summary>
        /// Returns the IDs of the prime containers among the items, with those of all their children.
        /// </summary>
        public static List<Guid> GetPrimeContainerIDs(IEnumerable Items)
        {
            List<Guid> lIDs = new List<Guid>();
            if (Items == null)
                return lIDs;
            foreach (object oItem in Items)
            {
                PrimeContainer oPC = oItem as PrimeContainer;
                if (oPC == null)
                    continue;
                lIDs.Add(oPC.ID);
                lIDs.AddRange(GetPrimeContainerIDs(oPC.Children));
            }
            return lIDs;
        }
    }
}
