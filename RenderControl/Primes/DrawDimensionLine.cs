/*
 * Stores a measured segment and draws it as a one-pixel line with short perpendicular ticks at
 * both ends. It then builds a DrawText holding the rounded length and draws it turned to the
 * line's angle at its middle. The text prime is made afresh on each draw from the current end
 * points and TextSize, so moving an end changes both the number and where it sits.
 */
using System;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// A dimension: a measured line between two points with end ticks and its length written at the middle.
    /// </summary>
    [Serializable]
    public class DrawDimensionLine : ADrawItems
    {
        private float m_fX1, m_fY1, m_fX2, m_fY2;

        public DrawDimensionLine()
        {
            LineColor = Color.White;
            TextSize = 1f;
        }

        public DrawDimensionLine(float X1, float Y1, float X2, float Y2, Color LineColor, float TextSize)
        {
            m_fX1 = X1;
            m_fY1 = Y1;
            m_fX2 = X2;
            m_fY2 = Y2;
            this.LineColor = LineColor;
            this.TextSize = TextSize;
        }

        public override float X1 { get { return m_fX1; } set { m_fX1 = value; } }
        public override float Y1 { get { return m_fY1; } set { m_fY1 = value; } }
        public override float X2 { get { return m_fX2; } set { m_fX2 = value; } }
        public override float Y2 { get { return m_fY2; } set { m_fY2 = value; } }

        public Color LineColor { get; set; }
        public float TextSize { get; set; }

        public double Length
        {
            get { return Math.Sqrt(Math.Pow(m_fX2 - m_fX1, 2) + Math.Pow(m_fY2 - m_fY1, 2)); }
        }

        /// <summary>
        /// The dimension text, the measured length.
        /// </summary>
        public string Text
        {
            // Rounded to three places with the invariant culture; e.g. (0, 0) to (3, 4) gives "5",
            // and a length of 1.23456 gives "1.235".
            get { return Math.Round(Length, 3).ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The text of the dimension, centred on the middle of the line and turned with it.
        /// </summary>
        public DrawText GetTextPrime()
        {
            DrawText oText = new DrawText();
            oText.TextToDraw = Text;
            oText.Size = TextSize;
            oText.FontColor = LineColor;
            // The line's direction in degrees counter-clockwise from +X; e.g. (0, 0) to (0, 10)
            // gives 90.
            oText.Angle = (float)(Math.Atan2(m_fY2 - m_fY1, m_fX2 - m_fX1) * 180.0 / Math.PI);
            // Size is set before measuring because the measured width scales with it.
            RectangleF oRect = oText.GetThisPrimeRect();
            // Shifting left by half the width centres the text on the midpoint in X, with its
            // lower edge at the midpoint's height; DrawText then turns it about its centre, since
            // RotateAtCorner stays false.
            oText.X1 = (m_fX1 + m_fX2) / 2f - oRect.Width / 2f;
            oText.Y1 = (m_fY1 + m_fY2) / 2f;
            return oText;
        }

        public override RectangleF GetThisPrimeRect()
        {
            return RectangleF.FromLTRB(Math.Min(X1, X2), Math.Min(Y1, Y2), Math.Max(X1, X2), Math.Max(Y1, Y2));
        }

        public override void Draw(Graphics g, RenderParams rp, Color color)
        {
            PointF oStart = rp.ToScreen(m_fX1, m_fY1);
            PointF oEnd = rp.ToScreen(m_fX2, m_fY2);
            float fLength = (float)Math.Sqrt(Math.Pow(oEnd.X - oStart.X, 2) + Math.Pow(oEnd.Y - oStart.Y, 2));
            using (Pen oPen = new Pen(color))
            {
                g.DrawLine(oPen, oStart, oEnd);
                // Ticks are 8 pixels long, built from the unit normal of the on-screen line times
                // 4; a zero-length line gets none, which also keeps the division by fLength from
                // running with zero.
                if (fLength > 0)
                {
                    // ticks across both ends
                    float fNX = -(oEnd.Y - oStart.Y) / fLength * 4f, fNY = (oEnd.X - oStart.X) / fLength * 4f;
                    g.DrawLine(oPen, oStart.X - fNX, oStart.Y - fNY, oStart.X + fNX, oStart.Y + fNY);
                    g.DrawLine(oPen, oEnd.X - fNX, oEnd.Y - fNY, oEnd.X + fNX, oEnd.Y + fNY);
                }
            }
            // The text is drawn in the colour passed in, not in the FontColor taken from
            // LineColor.
            GetTextPrime().Draw(g, rp, color);
        }

        public override ADrawItems Clone()
        {
            return CopyIdentity(new DrawDimensionLine(X1, Y1, X2, Y2, LineColor, TextSize));
        }
    }
}
