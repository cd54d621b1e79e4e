/*
 * Holds text anchored at its lower-left corner. The string is measured at a fixed pixel size on a
 * shared bitmap and scaled to Size, which gives the extent that X2, Y2 and GetThisPrimeRect
 * report. Draw turns Size into a pixel font size and turns the text about its corner or its
 * centre. It restores the Graphics state afterwards, so the turn does not carry over to primes
 * drawn later.
 */
using System;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// A text prime. (X1, Y1) is the lower left corner of the text in drawing units; Size is the height of
    /// the font in drawing units when ScaleSize is set, otherwise in points on screen.
    /// </summary>
    [Serializable]
    public class DrawText : ADrawItems
    {
        /// <summary>
        /// Only supplies a Graphics for measuring; the lock around it keeps two threads from using
        /// it at once.
        /// </summary>
        private static readonly Bitmap s_oMeasureBitmap = new Bitmap(1, 1);
        /// <summary>
        /// Text is measured at 100 pixels and scaled linearly, so no font is needed per Size; e.g.
        /// a width of 480 at 100 pixels with Size 2.5 gives 12.
        /// </summary>
        private const float MEASURE_EM = 100f;

        private float m_fX1, m_fY1;

        public DrawText()
        {
            Face = FontFamily.GenericSansSerif.Name;
            TextToDraw = "";
            Size = 1f;
            FontColor = Color.White;
            ScaleSize = true;
        }

        public string Face { get; set; }
        public short Style { get; set; }
        public string TextToDraw { get; set; }
        public float Angle { get; set; }
        public bool RotateAtCorner { get; set; }
        public float Size { get; set; }
        public Color FontColor { get; set; }
        public bool ScaleSize { get; set; }

        public override float X1 { get { return m_fX1; } set { m_fX1 = value; } }
        public override float Y1 { get { return m_fY1; } set { m_fY1 = value; } }
        /// <summary>
        /// Setting X2 or Y2 moves the anchor and keeps the measured size, so the text moves rather
        /// than resizes.
        /// </summary>
        public override float X2 { get { return m_fX1 + MeasureText().Width; } set { m_fX1 = value - MeasureText().Width; } }
        public override float Y2 { get { return m_fY1 + MeasureText().Height; } set { m_fY1 = value - MeasureText().Height; } }

        /// <summary>
        /// The size of the text, in the units of Size.
        /// </summary>
        private SizeF MeasureText()
        {
            if (string.IsNullOrEmpty(TextToDraw))
                return SizeF.Empty;
            lock (s_oMeasureBitmap)
            {
                using (Graphics g = Graphics.FromImage(s_oMeasureBitmap))
                using (Font oFont = new Font(Face, MEASURE_EM, (FontStyle)Style, GraphicsUnit.Pixel))
                {
                    SizeF oSize = g.MeasureString(TextToDraw, oFont, PointF.Empty, StringFormat.GenericTypographic);
                    return new SizeF(oSize.Width * Size / MEASURE_EM, oSize.Height * Size / MEASURE_EM);
                }
            }
        }

        public override RectangleF GetThisPrimeRect()
        {
            return new RectangleF(new PointF(m_fX1, m_fY1), MeasureText());
        }

        public override void Draw(Graphics g, RenderParams rp, Color color)
        {
            if (string.IsNullOrEmpty(TextToDraw))
                return;
            // With ScaleSize the font follows the zoom; otherwise Size is in points, e.g. 10 at 96
            // dpi gives 13.33 pixels. Text under one pixel is skipped.
            float fEm = ScaleSize ? Size * rp.PixelsPerUnitOfMeasurment : Size * g.DpiY / 72f;
            if (fEm < 1f)
                return;
            SizeF oSize = MeasureText();
            float fScale = ScaleSize ? rp.PixelsPerUnitOfMeasurment : g.DpiY / 72f;
            PointF oCorner = rp.ToScreen(m_fX1, m_fY1);
            // the pivot is the lower left corner, or the centre of the text
            PointF oPivot = RotateAtCorner ? oCorner : new PointF(oCorner.X + oSize.Width * fScale / 2f, oCorner.Y - oSize.Height * fScale / 2f);

            System.Drawing.Drawing2D.GraphicsState oState = g.Save();
            g.TranslateTransform(oPivot.X, oPivot.Y);
            // The angle is negated because screen Y runs down while drawing Y runs up, so a
            // positive Angle still turns counter-clockwise on screen.
            g.RotateTransform(-Angle);
            // Coordinates are relative to the pivot after the translation; subtracting the height
            // moves from the lower-left corner to the top-left corner that DrawString expects.
            using (Font oFont = new Font(Face, fEm, (FontStyle)Style, GraphicsUnit.Pixel))
            using (Brush oBrush = new SolidBrush(color))
                g.DrawString(TextToDraw, oFont, oBrush, oCorner.X - oPivot.X, oCorner.Y - oPivot.Y - oSize.Height * fScale, StringFormat.GenericTypographic);
            g.Restore(oState);
        }

        public override ADrawItems Clone()
        {
            DrawText oText = new DrawText();
            oText.Face = Face;
            oText.Style = Style;
            oText.TextToDraw = TextToDraw;
            oText.Angle = Angle;
            oText.RotateAtCorner = RotateAtCorner;
            oText.Size = Size;
            oText.FontColor = FontColor;
            oText.ScaleSize = ScaleSize;
            oText.X1 = m_fX1;
            oText.Y1 = m_fY1;
            return CopyIdentity(oText);
        }
    }
}
