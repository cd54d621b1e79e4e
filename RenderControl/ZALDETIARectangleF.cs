namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// A rectangle in drawing units, given by its edges along X (StartX..EndX) and Y (StartY..EndY).
    /// </summary>
    public class ZALDETIARectangleF
    {
        /// <summary>From its first corner (StartX, StartY) and its size.</summary>
        public ZALDETIARectangleF(float Left, float Top, float Width, float Height)
        {
            StartX = Left;
            StartY = Top;
            EndX = Left + Width;
            EndY = Top + Height;
        }

        /// <summary>From its edges: Left/Right along X, Bottom/Top along Y.</summary>
        public static ZALDETIARectangleF FromLBRT(float Left, float Bottom, float Right, float Top)
        {
            return new ZALDETIARectangleF(Left, Bottom, Right - Left, Top - Bottom);
        }

        public float StartX { get; private set; }
        public float EndX { get; private set; }
        public float StartY { get; private set; }
        public float EndY { get; private set; }

        public float Width
        {
            get { return EndX - StartX; }
        }

        public float Height
        {
            get { return EndY - StartY; }
        }
    }
}
