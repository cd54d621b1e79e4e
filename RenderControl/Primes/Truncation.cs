using System;
using System.Collections;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// A set of truncation pieces (the pieces of a glass or frame outline), with measures of a closed
    /// layer outline.
    /// </summary>
    [Serializable]
    public class Truncation
    {
        public Truncation()
        {
            PieceList = new ArrayList();
        }

        /// <summary>
        /// The truncation pieces.
        /// </summary>
        public ArrayList PieceList { get; set; }

        /// <summary>
        /// Returns the centre of mass of the outline the layer's lines and arcs form. An outline of no area
        /// gives a point that is not finite.
        /// </summary>
        public static PointF GetBrabeRen(LayerContainer LC)
        {
            PointF[] oPoints = PrimeHelper.GetOutline(LC.oPrimes, 0.01f);
            double dArea = 0, dX = 0, dY = 0;
            for (int i = 0; i < oPoints.Length; i++)
            {
                PointF a = oPoints[i], b = oPoints[(i + 1) % oPoints.Length];
                double dCross = (double)a.X * b.Y - (double)b.X * a.Y;
                dArea += dCross;
                dX += (a.X + b.X) * dCross;
                dY += (a.Y + b.Y) * dCross;
            }
            dArea /= 2;
            return new PointF((float)(dX / (6 * dArea)), (float)(dY / (6 * dArea)));
        }

        /// <summary>
        /// Returns the distance between the leftmost and the rightmost crossing of the layer's lines and
        /// arcs with the horizontal line at Y; 0 when it crosses none.
        /// </summary>
        public static float GetWidthAt(LayerContainer LC, float Y)
        {
            RectangleF oLimits = PrimeHelper.RecalculateLimitsPrimes(LC.oPrimes);
            DrawLine oScan = new DrawLine(oLimits.Left - 1, Y, oLimits.Right + 1, Y, 0f, Color.White, 0);
            float fMin = float.MaxValue, fMax = float.MinValue;
            int iCount = 0;
            foreach (object oPrime in LC.oPrimes)
            {
                PointF oOne = PointF.Empty, oTwo = PointF.Empty;
                float fAngle = 0;
                IntersectPoint eFound = IntersectPoint.PtNoIntersection;
                if (oPrime is DrawLine)
                    eFound = PrimeHelper.DoTheyIntersect(oScan, (DrawLine)oPrime, ref oOne, ref oTwo, 0.0001f);
                else if (oPrime is DrawArc)
                    eFound = PrimeHelper.DoTheyIntersect(oScan, (DrawArc)oPrime, ref oOne, ref oTwo, ref fAngle, 0.0001f);
                if (eFound == IntersectPoint.PtNoIntersection)
                    continue;
                foreach (PointF oPoint in new PointF[] { oOne, oTwo })
                {
                    fMin = Math.Min(fMin, oPoint.X);
                    fMax = Math.Max(fMax, oPoint.X);
                }
                iCount++;
            }
            return iCount == 0 ? 0 : fMax - fMin;
        }
    }
}
