// Stand-in for Solvotia.Parts.Library.PartViewModel (outside code): one row of the part selector's grid.
namespace Solvotia.Parts.Library
{
    public class PartViewModel
    {
        public string PartNumber { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
        public string UOM { get; set; }
        public decimal Quantity { get; set; }
        public decimal CutLength { get; set; }
        /// <summary>The brand and catalog the part is listed under (the selector's filter tree and part details).</summary>
        public string Brand { get; set; }
        public string Catalog { get; set; }
    }
}
