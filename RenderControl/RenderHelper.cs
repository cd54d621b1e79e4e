using System;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// Works out the scale that fits a drawing into a canvas.
    /// </summary>
    public class RenderHelper
    {
        /// <summary>
        /// Fits a drawing of TotalWidth x TotalHeight units, starting at Origin, into a canvas of
        /// CanvasWidth x CanvasHeight pixels with Margin pixels on every side, centred; Zoom multiplies the
        /// scale about the centre and OffsetX/OffsetY move the drawing right and up, in pixels.
        /// </summary>
        public RenderParams CalculateScale(float TotalWidth, float TotalHeight, int CanvasWidth, int CanvasHeight, int Margin, PointF Origin,
            bool BlackOnWhite, bool WireOnly, bool Smoothing, double Zoom, double OffsetX, double OffsetY)
        {
            RenderParams rp = new RenderParams();
            float fWidth = TotalWidth > 0 ? TotalWidth : 1f;
            float fHeight = TotalHeight > 0 ? TotalHeight : 1f;
            float fScale = Math.Min((CanvasWidth - 2f * Margin) / fWidth, (CanvasHeight - 2f * Margin) / fHeight);
            if (fScale <= 0 || float.IsNaN(fScale))
                fScale = 0.001f;
            fScale *= (float)Zoom;

            rp.PixelsPerUnitOfMeasurment = fScale;
            rp.MarginPixelsSide = (CanvasWidth - TotalWidth * fScale) / 2f + (float)OffsetX;
            rp.MarginPixelsTop = (CanvasHeight - TotalHeight * fScale) / 2f + (float)OffsetY;
            rp.TotalCanvasWidth = CanvasWidth;
            rp.TotalCanvasHeight = CanvasHeight;
            rp.Origin = Origin;
            rp.BlackOnWhite = BlackOnWhite;
            rp.WireOnly = WireOnly;
            rp.Smoothing = Smoothing;
            return rp;
        }
    }
}
