/*
 * Holds, for a pair of primes, either the end points of two lines or the start and end angles of
 * two arcs, with a flag for each end that is cut. In every array the first index picks the prime
 * (0 or 1) and the second its end (0 start, 1 end), and the read-only properties name those slots.
 * Clone copies each array, so a copy can be changed without touching its source.
 */
using System;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// The cut state of a pair of primes: for lines, the two end points of each line; for arcs, the start
    /// and end angle of each arc; which ends are cut, and whether any cut was recorded.
    /// </summary>
    [Serializable]
    public class TruncationInfo
    {
        public bool Cut;
        public PointF[,] LinePoints;
        public float[,] ArcAngles;
        public bool[,] CutPoints;

        public TruncationInfo()
        {
            LinePoints = new PointF[2, 2];
            ArcAngles = new float[2, 2];
            CutPoints = new bool[2, 2];
        }

        /// <summary>
        /// Chains to the parameterless constructor so the arrays exist before they are filled;
        /// ArcAngles and CutPoints stay all zero or false.
        /// </summary>
        public TruncationInfo(PointF Line1Point1, PointF Line1Point2, PointF Line2Point1, PointF Line2Point2) : this()
        {
            LinePoints[0, 0] = Line1Point1;
            LinePoints[0, 1] = Line1Point2;
            LinePoints[1, 0] = Line2Point1;
            LinePoints[1, 1] = Line2Point2;
        }

        public TruncationInfo(float Arc1StartAngle, float Arc1EndAngle, float Arc2StartAngle, float Arc2EndAngle) : this()
        {
            ArcAngles[0, 0] = Arc1StartAngle;
            ArcAngles[0, 1] = Arc1EndAngle;
            ArcAngles[1, 0] = Arc2StartAngle;
            ArcAngles[1, 1] = Arc2EndAngle;
        }

        public PointF Line1Point1 { get { return LinePoints[0, 0]; } }
        public PointF Line1Point2 { get { return LinePoints[0, 1]; } }
        public PointF Line2Point1 { get { return LinePoints[1, 0]; } }
        public PointF Line2Point2 { get { return LinePoints[1, 1]; } }

        public float Arc1StartAngle { get { return ArcAngles[0, 0]; } }
        public float Arc1EndAngle { get { return ArcAngles[0, 1]; } }
        public float Arc2StartAngle { get { return ArcAngles[1, 0]; } }
        public float Arc2EndAngle { get { return ArcAngles[1, 1]; } }

        public TruncationInfo Clone()
        {
            TruncationInfo oInfo = new TruncationInfo();
            oInfo.Cut = Cut;
            // Array.Clone is shallow, but PointF, float and bool are value types, so the copied
            // arrays share no elements with this instance.
            oInfo.LinePoints = (PointF[,])LinePoints.Clone();
            oInfo.ArcAngles = (float[,])ArcAngles.Clone();
            oInfo.CutPoints = (bool[,])CutPoints.Clone();
            return oInfo;
        }
    }
}
