namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Why warranties are updated: copying the product warranties to a service order, or a
    /// customer's own update.
    /// </summary>
    public enum WarrantyUpdateContext
    {
        Custom,
        COPY_PROD_WARR
    }
}
