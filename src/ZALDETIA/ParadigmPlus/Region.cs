namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// One horizontal scanline of an area measurement: its height y and the span from x1 to x2 that the
    /// shape covers there. Both ends start unset (NaN).
    /// </summary>
    public class Region
    {
        public double y;
        public double x1 = double.NaN;
        public double x2 = double.NaN;
        public double length;

        /// <summary>
        /// Sets both ends of the span and its length.
        /// </summary>
        public void SetLength(double X1, double X2)
        {
            x1 = X1;
            x2 = X2;
            length = X2 - X1;
        }
    }
}
