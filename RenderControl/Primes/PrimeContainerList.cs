using System;
using System.Collections;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// The prime containers of a drawing.
    /// </summary>
    [Serializable]
    public class PrimeContainerList : ArrayList
    {
        public PrimeContainerList()
        {
        }

        public PrimeContainerList(int Capacity) : base(Capacity)
        {
        }

        /// <summary>
        /// Returns the container, or child container, whose bounds hold the point and are the smallest,
        /// or null. With SelectableOnly set, containers that are not selectable are passed over.
        /// </summary>
        public PrimeContainer FindBestMatch(PointF Point, bool SelectableOnly)
        {
            PrimeContainer oBest = null;
            float fBestArea = float.MaxValue;
            FindBestMatch(this, Point, SelectableOnly, ref oBest, ref fBestArea);
            return oBest;
        }

        private static void FindBestMatch(IEnumerable Containers, PointF Point, bool SelectableOnly, ref PrimeContainer Best, ref float BestArea)
        {
            foreach (object oItem in Containers)
            {
                PrimeContainer oPC = oItem as PrimeContainer;
                if (oPC == null)
                    continue;
                if (!SelectableOnly || oPC.Selectable)
                {
                    RectangleF oLimits = oPC.GetLimits(false, false);
                    // Contains leaves out the right and bottom edges, so the test is written out
                    if (Point.X >= oLimits.Left && Point.X <= oLimits.Right && Point.Y >= oLimits.Top && Point.Y <= oLimits.Bottom
                        && oLimits.Width * oLimits.Height < BestArea)
                    {
                        Best = oPC;
                        BestArea = oLimits.Width * oLimits.Height;
                    }
                }
                FindBestMatch(oPC.Children, Point, SelectableOnly, ref Best, ref BestArea);
            }
        }

        /// <summary>
        /// Returns the container of the list whose children (at any depth) hold Child, or null.
        /// </summary>
        public static PrimeContainer FindParentPrimeContainer(PrimeContainer Child, IEnumerable Containers)
        {
            foreach (object oItem in Containers)
            {
                PrimeContainer oPC = oItem as PrimeContainer;
                if (oPC == null)
                    continue;
                if (oPC.Children.Contains(Child))
                    return oPC;
                PrimeContainer oParent = FindParentPrimeContainer(Child, oPC.Children);
                if (oParent != null)
                    return oParent;
            }
            return null;
        }
    }
}
