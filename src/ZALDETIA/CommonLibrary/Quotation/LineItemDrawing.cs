using System.IO;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A further drawing of a line (a named section of the unit) with its serialized drawing primes.
    /// </summary>
    public class LineItemDrawing
    {
        public string Name { get; set; }
        public int DrawingSection { get; set; }
        public Stream SerializedDrawingPrimes { get; set; }
    }
}
