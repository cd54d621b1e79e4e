/*
 * Stores a straight segment by its two end points in drawing units and draws it with a pen whose
 * width is LineWidth scaled to pixels. It compares end points within a fixed tolerance, so equal
 * or reversed lines can be found.
 */
using System;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// A straight line prime.
    /// </summary>
    [Serializable]
    public class DrawLine : ADrawItems
    {
        private float m_fX1, m_fY1, m_fX2, m_fY2;

        public DrawLine()
        {
            LineColor = Color.White;
        }

        public DrawLine(float X1, float Y1, float X2, float Y2, float LineWidth, Color LineColor, short LineStyle)
        {
            m_fX1 = X1;
            m_fY1 = Y1;
            m_fX2 = X2;
            m_fY2 = Y2;
            this.LineWidth = LineWidth;
            this.LineColor = LineColor;
            this.LineStyle = LineStyle;
        }

        public override float X1 { get { return m_fX1; } set { m_fX1 = value; } }
        public override float Y1 { get { return m_fY1; } set { m_fY1 = value; } }
        public override float X2 { get { return m_fX2; } set { m_fX2 = value; } }
        public override float Y2 { get { return m_fY2; } set { m_fY2 = value; } }

        public float LineWidth { get; set; }
        public Color LineColor { get; set; }
        public short LineStyle { get; set; }

        public double Length
        {
            get { return Math.Sqrt(Math.Pow(m_fX2 - m_fX1, 2) + Math.Pow(m_fY2 - m_fY1, 2)); }
        }

        /// <summary>
        /// Compares the end points with another line: 0 when both run the same way, 1 when the other
        /// line is this one reversed, -1 when they differ.
        /// </summary>
        public int ComparePointsTo(DrawLine Other)
        {
            // The same direction is tested first, so a zero-length line matched against an equal
            // one gives 0, not 1; e.g. (0, 0)-(1, 1) against (1, 1)-(0, 0) gives 1.
            if (Same(X1, Other.X1) && Same(Y1, Other.Y1) && Same(X2, Other.X2) && Same(Y2, Other.Y2))
                return 0;
            if (Same(X1, Other.X2) && Same(Y1, Other.Y2) && Same(X2, Other.X1) && Same(Y2, Other.Y1))
                return 1;
            return -1;
        }

        private static bool Same(float a, float b)
        {
            // An absolute tolerance of 0.0001 drawing units, not relative to the size of the
            // values.
            return Math.Abs(a - b) < 0.0001f;
        }

        public override RectangleF GetThisPrimeRect()
        {
            // Min and max give the same rectangle for either direction; a vertical or horizontal
            // line gives a zero width or height.
            return RectangleF.FromLTRB(Math.Min(X1, X2), Math.Min(Y1, Y2), Math.Max(X1, X2), Math.Max(Y1, Y2));
        }

        public override void Draw(Graphics g, RenderParams rp, Color color)
        {
            // CreatePen keeps the pen at least one pixel wide, so a LineWidth of 0 still draws.
            using (Pen oPen = CreatePen(rp, color, LineWidth, LineStyle))
                g.DrawLine(oPen, rp.ToScreen(X1, Y1), rp.ToScreen(X2, Y2));
        }

        public override ADrawItems Clone()
        {
            return CopyIdentity(new DrawLine(X1, Y1, X2, Y2, LineWidth, LineColor, LineStyle));
        }
    }
}
