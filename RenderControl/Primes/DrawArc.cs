using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// A circular arc prime. StartAngleRaw and EndAngleRaw are absolute angles in degrees, counter-clockwise
    /// from +X. A plain arc sweeps EndAngleRaw - StartAngleRaw (negative = clockwise); a hyper-extended arc
    /// runs the other way round the circle through 0. StartAngle and EndAngle give the start and the signed
    /// sweep. RectF is the bounding square of the whole circle.
    /// </summary>
    [Serializable]
    public class DrawArc : ADrawItems
    {
        private RectangleF m_oRect;
        private float m_fStartAngleRaw;
        private float m_fEndAngleRaw;

        public DrawArc()
        {
            LineColor = Color.White;
        }

        public DrawArc(float CenterX, float CenterY, float Radius, float StartAngle, float EndAngle, float LineWidth, Color LineColor, short LineStyle)
        {
            m_oRect = new RectangleF(CenterX - Radius, CenterY - Radius, 2 * Radius, 2 * Radius);
            m_fStartAngleRaw = StartAngle;
            m_fEndAngleRaw = EndAngle;
            this.LineWidth = LineWidth;
            this.LineColor = LineColor;
            this.LineStyle = LineStyle;
        }

        /// <summary>
        /// Builds an arc from absolute start and end angles, in degrees.
        /// </summary>
        public static DrawArc GenerateFromAbsoluteStartEndAngles(float CenterX, float CenterY, float Radius, float StartAngle, float EndAngle, bool HyperExtended, float LineWidth, Color LineColor, short LineStyle)
        {
            DrawArc oArc = new DrawArc(CenterX, CenterY, Radius, StartAngle, EndAngle, LineWidth, LineColor, LineStyle);
            oArc.HyperExtended = HyperExtended;
            return oArc;
        }

        public float LineWidth { get; set; }
        public Color LineColor { get; set; }
        public short LineStyle { get; set; }
        public bool HyperExtended { get; set; }

        public RectangleF RectF
        {
            get { return m_oRect; }
            set { m_oRect = value; }
        }

        public float CenterX { get { return m_oRect.X + m_oRect.Width / 2f; } }
        public float CenterY { get { return m_oRect.Y + m_oRect.Height / 2f; } }
        public float Radius { get { return m_oRect.Height / 2f; } }
        public float Height { get { return m_oRect.Height; } }
        public float Width { get { return m_oRect.Width; } }

        public float StartAngleRaw
        {
            get { return m_fStartAngleRaw; }
            set { m_fStartAngleRaw = value; }
        }

        public float EndAngleRaw
        {
            get { return m_fEndAngleRaw; }
            set { m_fEndAngleRaw = value; }
        }

        /// <summary>
        /// The start angle, in degrees.
        /// </summary>
        public float StartAngle
        {
            get { return m_fStartAngleRaw; }
        }

        /// <summary>
        /// The signed sweep from the start angle, in degrees.
        /// </summary>
        public float EndAngle
        {
            get
            {
                if (!HyperExtended)
                    return m_fEndAngleRaw - m_fStartAngleRaw;
                if (m_fStartAngleRaw > m_fEndAngleRaw)
                    return (m_fEndAngleRaw + 360) - m_fStartAngleRaw;
                return (m_fEndAngleRaw - 360) - m_fStartAngleRaw;
            }
        }

        public double Length
        {
            get { return Math.Abs(EndAngle) * Math.PI / 180.0 * Radius; }
        }

        public override float X1
        {
            get { return PointAt(m_fStartAngleRaw).X; }
            set { m_fStartAngleRaw = AngleToward(value, Y1); }
        }

        public override float Y1
        {
            get { return PointAt(m_fStartAngleRaw).Y; }
            set { m_fStartAngleRaw = AngleToward(X1, value); }
        }

        public override float X2
        {
            get { return PointAt(m_fEndAngleRaw).X; }
            set { m_fEndAngleRaw = AngleToward(value, Y2); }
        }

        public override float Y2
        {
            get { return PointAt(m_fEndAngleRaw).Y; }
            set { m_fEndAngleRaw = AngleToward(X2, value); }
        }

        /// <summary>
        /// Returns the point of the circle at an absolute angle in degrees.
        /// </summary>
        public PointF PointAt(double AngleDegrees)
        {
            double dRad = AngleDegrees * Math.PI / 180.0;
            return new PointF((float)(CenterX + Radius * Math.Cos(dRad)), (float)(CenterY + Radius * Math.Sin(dRad)));
        }

        // Moving an end point moves that end along the circle to the angle of the new point.
        private float AngleToward(float X, float Y)
        {
            return (float)(Math.Atan2(Y - CenterY, X - CenterX) * 180.0 / Math.PI);
        }

        /// <summary>
        /// Returns points along the arc from its start to its end.
        /// </summary>
        public PointF[] GetPoints()
        {
            float fSweep = EndAngle;
            int iSteps = Math.Max(2, (int)Math.Ceiling(Math.Abs(fSweep) / 5f));
            PointF[] oPoints = new PointF[iSteps + 1];
            for (int i = 0; i <= iSteps; i++)
                oPoints[i] = PointAt(m_fStartAngleRaw + fSweep * i / iSteps);
            return oPoints;
        }

        /// <summary>
        /// The extent of the drawn part of the arc.
        /// </summary>
        public override RectangleF GetThisPrimeRect()
        {
            List<PointF> oPoints = new List<PointF>();
            oPoints.Add(new PointF(X1, Y1));
            oPoints.Add(new PointF(X2, Y2));
            float fSweep = EndAngle;
            float fFrom = Math.Min(m_fStartAngleRaw, m_fStartAngleRaw + fSweep);
            float fTo = Math.Max(m_fStartAngleRaw, m_fStartAngleRaw + fSweep);
            // the quadrant points the arc passes through
            for (float fAngle = (float)Math.Ceiling(fFrom / 90f) * 90f; fAngle <= fTo; fAngle += 90f)
                oPoints.Add(PointAt(fAngle));

            float fMinX = float.MaxValue, fMinY = float.MaxValue, fMaxX = float.MinValue, fMaxY = float.MinValue;
            foreach (PointF oPoint in oPoints)
            {
                fMinX = Math.Min(fMinX, oPoint.X);
                fMinY = Math.Min(fMinY, oPoint.Y);
                fMaxX = Math.Max(fMaxX, oPoint.X);
                fMaxY = Math.Max(fMaxY, oPoint.Y);
            }
            return RectangleF.FromLTRB(fMinX, fMinY, fMaxX, fMaxY);
        }

        public override void Draw(Graphics g, RenderParams rp, Color color)
        {
            PointF[] oPoints = GetPoints();
            for (int i = 0; i < oPoints.Length; i++)
                oPoints[i] = rp.ToScreen(oPoints[i].X, oPoints[i].Y);
            using (Pen oPen = CreatePen(rp, color, LineWidth, LineStyle))
                g.DrawLines(oPen, oPoints);
        }

        public override ADrawItems Clone()
        {
            DrawArc oArc = GenerateFromAbsoluteStartEndAngles(CenterX, CenterY, Radius, m_fStartAngleRaw, m_fEndAngleRaw, HyperExtended, LineWidth, LineColor, LineStyle);
            return CopyIdentity(oArc);
        }

        /// <summary>
        /// Compares with another arc: 0 when centre, radius and end points match in the same direction,
        /// 1 when the other arc is this one reversed, -1 when they differ.
        /// </summary>
        public int ComparePointsTo(DrawArc Other)
        {
            if (!Same(CenterX, Other.CenterX) || !Same(CenterY, Other.CenterY) || !Same(Radius, Other.Radius))
                return -1;
            if (Same(X1, Other.X1) && Same(Y1, Other.Y1) && Same(X2, Other.X2) && Same(Y2, Other.Y2) && Math.Sign(EndAngle) == Math.Sign(Other.EndAngle))
                return 0;
            if (Same(X1, Other.X2) && Same(Y1, Other.Y2) && Same(X2, Other.X1) && Same(Y2, Other.Y1) && Math.Sign(EndAngle) == -Math.Sign(Other.EndAngle))
                return 1;
            return -1;
        }

        private static bool Same(float a, float b)
        {
            return Math.Abs(a - b) < 0.0001f;
        }
    }
}
