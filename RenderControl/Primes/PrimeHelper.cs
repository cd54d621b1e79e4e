using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// Geometry of the primes: bounds, copies, offsets, intersections and hit tests. Angles are in degrees,
    /// counter-clockwise; coordinates in drawing units with Y up.
    /// </summary>
    public class PrimeHelper
    {
        #region Copies and bounds

        /// <summary>
        /// Returns a copy of a prime of the named type, or null when the prime is not of that type.
        /// </summary>
        public static object GetClone(string TypeName, object Prime)
        {
            ADrawItems oPrime = Prime as ADrawItems;
            if (oPrime == null || oPrime.GetType().ToString() != TypeName)
                return null;
            return oPrime.Clone();
        }

        /// <summary>
        /// The bounding square of the arc's circle.
        /// </summary>
        public RectangleF GetArcBounds(DrawArc Arc)
        {
            return new RectangleF(Arc.CenterX - Arc.Radius, Arc.CenterY - Arc.Radius, 2 * Arc.Radius, 2 * Arc.Radius);
        }

        public static void RecalculateLimits(LayerContainer LC)
        {
            LC.Limits = RecalculateLimitsPrimes(LC.oPrimes);
        }

        /// <summary>
        /// The union of the primes' bounds; Y grows from Top to Bottom.
        /// </summary>
        public static RectangleF RecalculateLimitsPrimes(ArrayList Primes)
        {
            bool bFirst = true;
            RectangleF oLimits = RectangleF.Empty;
            foreach (object oPrime in Primes)
            {
                IDrawItems oItem = oPrime as IDrawItems;
                if (oItem == null)
                    continue;
                RectangleF oRect = oItem.GetThisPrimeRect();
                oLimits = bFirst ? oRect : RectangleF.Union(oLimits, oRect);
                bFirst = false;
            }
            return oLimits;
        }

        #endregion

        #region Points

        public static double GetDistanceBetweenPoints(PointF PointOne, PointF PointTwo)
        {
            return Math.Sqrt(Math.Pow(PointTwo.X - PointOne.X, 2) + Math.Pow(PointTwo.Y - PointOne.Y, 2));
        }

        /// <summary>
        /// Turns the point about Center by Angle degrees, counter-clockwise.
        /// </summary>
        public static void Rotate(ref PointF Point, float Angle, PointF Center)
        {
            double dRad = Angle * Math.PI / 180.0;
            double dX = Point.X - Center.X, dY = Point.Y - Center.Y;
            Point = new PointF((float)(Center.X + dX * Math.Cos(dRad) - dY * Math.Sin(dRad)), (float)(Center.Y + dX * Math.Sin(dRad) + dY * Math.Cos(dRad)));
        }

        /// <summary>
        /// True when the point lies within Tolerance of the line segment.
        /// </summary>
        public static bool IsPointOnLine(DrawLine Line, PointF Point, float Tolerance)
        {
            return DistanceToSegment(Point, new PointF(Line.X1, Line.Y1), new PointF(Line.X2, Line.Y2)) <= Tolerance;
        }

        private static double DistanceToSegment(PointF P, PointF A, PointF B)
        {
            double dX = B.X - A.X, dY = B.Y - A.Y;
            double dLen2 = dX * dX + dY * dY;
            double t = dLen2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((P.X - A.X) * dX + (P.Y - A.Y) * dY) / dLen2));
            return GetDistanceBetweenPoints(P, new PointF((float)(A.X + t * dX), (float)(A.Y + t * dY)));
        }

        /// <summary>
        /// True when the angle (degrees) lies on the arc's sweep, within Tolerance degrees.
        /// </summary>
        private static bool IsAngleOnArc(DrawArc Arc, double Angle, double Tolerance)
        {
            double dSweep = Arc.EndAngle;
            double dDelta = dSweep >= 0 ? Angle - Arc.StartAngleRaw : Arc.StartAngleRaw - Angle;
            dDelta = ((dDelta % 360) + 360) % 360;
            return dDelta <= Math.Abs(dSweep) + Tolerance || dDelta >= 360 - Tolerance;
        }

        private static bool IsPointOnArc(DrawArc Arc, PointF Point, double Tolerance)
        {
            double dDist = GetDistanceBetweenPoints(Point, new PointF(Arc.CenterX, Arc.CenterY));
            if (Math.Abs(dDist - Arc.Radius) > Tolerance)
                return false;
            double dTolAngle = Arc.Radius > 0 ? Tolerance / Arc.Radius * 180.0 / Math.PI : 360;
            return IsAngleOnArc(Arc, Math.Atan2(Point.Y - Arc.CenterY, Point.X - Arc.CenterX) * 180.0 / Math.PI, dTolAngle);
        }

        #endregion

        #region Offsets

        /// <summary>
        /// Fills Pair with the two lines that run Offset away on either side of the line: the left one
        /// (seen from the start) first. A line of no length gives none.
        /// </summary>
        public static void GetThicknessPairFromCenter(DrawLine Line, float Offset, ref ArrayList Pair)
        {
            Pair = new ArrayList();
            double dLength = Line.Length;
            if (dLength == 0)
                return;
            float fNX = (float)(-(Line.Y2 - Line.Y1) / dLength * Offset);
            float fNY = (float)((Line.X2 - Line.X1) / dLength * Offset);
            Pair.Add(new DrawLine(Line.X1 + fNX, Line.Y1 + fNY, Line.X2 + fNX, Line.Y2 + fNY, Line.LineWidth, Line.LineColor, Line.LineStyle));
            Pair.Add(new DrawLine(Line.X1 - fNX, Line.Y1 - fNY, Line.X2 - fNX, Line.Y2 - fNY, Line.LineWidth, Line.LineColor, Line.LineStyle));
        }

        /// <summary>
        /// Fills Pair with the arcs of the same centre and angles at Radius + Offset and Radius - Offset;
        /// the inner one is left out when its radius would not be positive.
        /// </summary>
        public static void GetThicknessPairFromCenter(DrawArc Arc, float Offset, ref ArrayList Pair)
        {
            Pair = new ArrayList();
            foreach (float fRadius in new float[] { Arc.Radius + Offset, Arc.Radius - Offset })
            {
                if (fRadius <= 0)
                    continue;
                Pair.Add(DrawArc.GenerateFromAbsoluteStartEndAngles(Arc.CenterX, Arc.CenterY, fRadius, Arc.StartAngleRaw, Arc.EndAngleRaw,
                    Arc.HyperExtended, Arc.LineWidth, Arc.LineColor, Arc.LineStyle));
            }
        }

        #endregion

        #region Intersections

        /// <summary>
        /// Finds where two line segments cross (within Tolerance of their ends). The crossing is returned in
        /// PointOne; parallel lines do not intersect.
        /// </summary>
        public static IntersectPoint DoTheyIntersect(DrawLine LineOne, DrawLine LineTwo, ref PointF PointOne, ref PointF PointTwo, float Tolerance)
        {
            double dX1 = LineOne.X2 - LineOne.X1, dY1 = LineOne.Y2 - LineOne.Y1;
            double dX2 = LineTwo.X2 - LineTwo.X1, dY2 = LineTwo.Y2 - LineTwo.Y1;
            double dDenom = dX1 * dY2 - dY1 * dX2;
            if (Math.Abs(dDenom) < 1e-12)
                return IntersectPoint.PtNoIntersection;

            double t = ((LineTwo.X1 - LineOne.X1) * dY2 - (LineTwo.Y1 - LineOne.Y1) * dX2) / dDenom;
            double u = ((LineTwo.X1 - LineOne.X1) * dY1 - (LineTwo.Y1 - LineOne.Y1) * dX1) / dDenom;
            double dTol1 = Tolerance / Math.Max(LineOne.Length, 1e-12), dTol2 = Tolerance / Math.Max(LineTwo.Length, 1e-12);
            if (t < -dTol1 || t > 1 + dTol1 || u < -dTol2 || u > 1 + dTol2)
                return IntersectPoint.PtNoIntersection;

            PointOne = new PointF((float)(LineOne.X1 + t * dX1), (float)(LineOne.Y1 + t * dY1));
            PointTwo = PointOne;
            return IntersectPoint.PtIntersections;
        }

        /// <summary>
        /// Finds where a line segment crosses an arc. One crossing comes back in PointOne
        /// (PtIntersections), or, when it is the arc's start point, in PointTwo with the start in PointOne
        /// (PtDiscoveredArcStart); two crossings come back in PointOne and PointTwo (PtDiscoveredTwoPoints).
        /// Angle is set to the angle, in degrees, of PointOne on the arc.
        /// </summary>
        public static IntersectPoint DoTheyIntersect(DrawLine Line, DrawArc Arc, ref PointF PointOne, ref PointF PointTwo, ref float Angle, float Tolerance)
        {
            double dX = Line.X2 - Line.X1, dY = Line.Y2 - Line.Y1;
            double dFX = Line.X1 - Arc.CenterX, dFY = Line.Y1 - Arc.CenterY;
            double a = dX * dX + dY * dY;
            if (a == 0)
                return IntersectPoint.PtNoIntersection;
            double b = 2 * (dFX * dX + dFY * dY);
            double c = dFX * dFX + dFY * dFY - Arc.Radius * Arc.Radius;
            double dDisc = b * b - 4 * a * c;
            if (dDisc < 0)
                return IntersectPoint.PtNoIntersection;

            List<PointF> lFound = new List<PointF>();
            double dSqrt = Math.Sqrt(dDisc);
            double dTol = Tolerance / Math.Sqrt(a);
            foreach (double t in dDisc == 0 ? new double[] { -b / (2 * a) } : new double[] { (-b - dSqrt) / (2 * a), (-b + dSqrt) / (2 * a) })
            {
                if (t < -dTol || t > 1 + dTol)
                    continue;
                PointF oPoint = new PointF((float)(Line.X1 + t * dX), (float)(Line.Y1 + t * dY));
                if (IsPointOnArc(Arc, oPoint, Tolerance))
                    lFound.Add(oPoint);
            }

            if (lFound.Count == 0)
                return IntersectPoint.PtNoIntersection;

            PointOne = lFound[0];
            Angle = (float)(Math.Atan2(PointOne.Y - Arc.CenterY, PointOne.X - Arc.CenterX) * 180.0 / Math.PI);
            if (lFound.Count == 2)
            {
                PointTwo = lFound[1];
                return IntersectPoint.PtDiscoveredTwoPoints;
            }
            if (GetDistanceBetweenPoints(lFound[0], new PointF(Arc.X1, Arc.Y1)) <= Tolerance)
            {
                PointOne = new PointF(Arc.X1, Arc.Y1);
                PointTwo = lFound[0];
                return IntersectPoint.PtDiscoveredArcStart;
            }
            PointTwo = lFound[0];
            return IntersectPoint.PtIntersections;
        }

        #endregion

        #region Hit tests and outlines

        /// <summary>
        /// True when the control pixel lies on one of the primes: within Tolerance drawing units, and never
        /// less than three pixels. Texts are hit anywhere inside their rectangle.
        /// </summary>
        public static bool IsPointOnPrimes(PointF PixelPoint, ArrayList Primes, RenderParams rp, float Tolerance)
        {
            PointF oPoint = rp.ToDrawing(PixelPoint.X, PixelPoint.Y);
            float fTolerance = Math.Max(Tolerance, 3f / rp.PixelsPerUnitOfMeasurment);
            return IsPointOnPrimes(oPoint, Primes, fTolerance);
        }

        private static bool IsPointOnPrimes(PointF Point, ArrayList Primes, float Tolerance)
        {
            foreach (object oPrime in Primes)
            {
                if (oPrime is DrawArc)
                {
                    if (IsPointOnArc((DrawArc)oPrime, Point, Tolerance))
                        return true;
                }
                else if (oPrime is DrawText)
                {
                    RectangleF oRect = ((DrawText)oPrime).GetThisPrimeRect();
                    oRect.Inflate(Tolerance, Tolerance);
                    if (oRect.Contains(Point))
                        return true;
                }
                else if (oPrime is ADrawItems)
                {
                    ADrawItems oItem = (ADrawItems)oPrime;
                    if (DistanceToSegment(Point, new PointF(oItem.X1, oItem.Y1), new PointF(oItem.X2, oItem.Y2)) <= Tolerance)
                        return true;
                }
                else if (oPrime is PrimeContainer)
                {
                    foreach (LayerContainer oLC in ((PrimeContainer)oPrime).oLayers)
                        if (IsPointOnPrimes(Point, oLC.oPrimes, Tolerance))
                            return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Joins the lines and arcs of the list end to end, starting with the first, and returns the points
        /// of the outline they form (arcs as several points). Primes that do not join on are left out.
        /// </summary>
        public static PointF[] GetOutline(ArrayList Primes, float Tolerance)
        {
            List<ADrawItems> lLeft = new List<ADrawItems>();
            foreach (object oPrime in Primes)
                if (oPrime is DrawLine || oPrime is DrawArc)
                    lLeft.Add((ADrawItems)oPrime);

            List<PointF> lPoints = new List<PointF>();
            if (lLeft.Count == 0)
                return lPoints.ToArray();

            AddOutlinePoints(lPoints, lLeft[0], false);
            lLeft.RemoveAt(0);
            bool bFound = true;
            while (lLeft.Count > 0 && bFound)
            {
                bFound = false;
                PointF oEnd = lPoints[lPoints.Count - 1];
                for (int i = 0; i < lLeft.Count; i++)
                {
                    bool bStarts = GetDistanceBetweenPoints(oEnd, new PointF(lLeft[i].X1, lLeft[i].Y1)) <= Tolerance;
                    if (bStarts || GetDistanceBetweenPoints(oEnd, new PointF(lLeft[i].X2, lLeft[i].Y2)) <= Tolerance)
                    {
                        AddOutlinePoints(lPoints, lLeft[i], !bStarts);
                        lLeft.RemoveAt(i);
                        bFound = true;
                        break;
                    }
                }
            }
            return lPoints.ToArray();
        }

        private static void AddOutlinePoints(List<PointF> Points, ADrawItems Prime, bool Reversed)
        {
            PointF[] oPoints = Prime is DrawArc ? ((DrawArc)Prime).GetPoints() : new PointF[] { new PointF(Prime.X1, Prime.Y1), new PointF(Prime.X2, Prime.Y2) };
            if (Reversed)
                Array.Reverse(oPoints);
            // the first point is where the previous prime ended
            Points.AddRange(Points.Count == 0 ? oPoints : new List<PointF>(oPoints).GetRange(1, oPoints.Length - 1).ToArray());
        }

        #endregion
    }
}
