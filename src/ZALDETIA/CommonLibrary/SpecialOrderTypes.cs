namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// What a special order status applies to.
    /// </summary>
    public enum SpecialOrderTypes
    {
        LineLevel
    }
}
