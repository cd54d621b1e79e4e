using System.Drawing;

namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// The scale and colours of one rendering. A drawing point (x, y) lands on the control pixel
    /// (MarginPixelsSide + (x - Origin.X) * PixelsPerUnitOfMeasurment,
    ///  TotalCanvasHeight - MarginPixelsTop - (y - Origin.Y) * PixelsPerUnitOfMeasurment).
    /// </summary>
    public class RenderParams
    {
        public RenderParams()
        {
            PixelsPerUnitOfMeasurment = 1f;
            HotColor = Color.Red;
            NotHotOpacity = 255;
            WindowFillOption = WindowFillOptions.LinearGradient;
            WindowFillInnerColor = Color.White;
            WindowFillOuterColor = Color.Blue;
            WindowFillWithHotColor = true;
            BackgroundColor = Color.Black;
            LineColorInsteadOfWhite = Color.White;
        }

        public float PixelsPerUnitOfMeasurment { get; set; }
        public float MarginPixelsSide { get; set; }
        /// <summary>
        /// The pixels between the bottom of the canvas and the drawing's origin.
        /// </summary>
        public float MarginPixelsTop { get; set; }
        public float TotalCanvasWidth { get; set; }
        public float TotalCanvasHeight { get; set; }
        public PointF Origin { get; set; }

        public bool BlackOnWhite { get; set; }
        public bool WireOnly { get; set; }
        public bool Smoothing { get; set; }

        public Color HotColor { get; set; }
        public byte NotHotOpacity { get; set; }
        public WindowFillOptions WindowFillOption { get; set; }
        public Color WindowFillInnerColor { get; set; }
        public Color WindowFillOuterColor { get; set; }
        public bool WindowFillWithHotColor { get; set; }
        public Color BackgroundColor { get; set; }
        public Color LineColorInsteadOfWhite { get; set; }

        /// <summary>
        /// The control pixel of a drawing point.
        /// </summary>
        public PointF ToScreen(float X, float Y)
        {
            return new PointF(MarginPixelsSide + (X - Origin.X) * PixelsPerUnitOfMeasurment,
                TotalCanvasHeight - MarginPixelsTop - (Y - Origin.Y) * PixelsPerUnitOfMeasurment);
        }

        /// <summary>
        /// The drawing point of a control pixel.
        /// </summary>
        public PointF ToDrawing(float X, float Y)
        {
            return new PointF(Origin.X + (X - MarginPixelsSide) / PixelsPerUnitOfMeasurment,
                Origin.Y + (TotalCanvasHeight - MarginPixelsTop - Y) / PixelsPerUnitOfMeasurment);
        }
    }
}
