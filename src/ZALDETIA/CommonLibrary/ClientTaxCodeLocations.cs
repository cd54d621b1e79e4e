namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Where a client's tax codes are kept.
    /// </summary>
    public enum ClientTaxCodeLocations
    {
        None
    }
}
