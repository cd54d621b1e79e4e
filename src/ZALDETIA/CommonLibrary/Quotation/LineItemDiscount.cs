namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// One discount on a line's list price (Percent as a fraction: 0.1 is ten percent).
    /// Overridden marks a discount the user entered by hand, which repricing keeps.
    /// </summary>
    public class LineItemDiscount
    {
        public string Name { get; set; }

        public double Percent { get; set; }

        public bool Overridden { get; set; }
    }
}
