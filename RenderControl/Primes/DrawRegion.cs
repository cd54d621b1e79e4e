namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// A filled region of a drawing.
    /// </summary>
    public class DrawRegion
    {
        /// <summary>
        /// The picture a region is filled with.
        /// </summary>
        public class RegionImage
        {
            /// <summary>
            /// The folder region pictures are read from instead of the configurator's own (shared by every drawing:
            /// the line-item list sets it for the vendor of the line it draws and puts it back after).
            /// </summary>
            public static string ImageOverRidePath { get; set; }
        }
    }
}
