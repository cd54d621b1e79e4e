namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// Which way a truncation piece takes its width from its origin prime: half on each side (Center), or
    /// the whole width to the inside or to the outside.
    /// </summary>
    public enum ExtendFrom
    {
        Center,
        Inside,
        Outside
    }
}
