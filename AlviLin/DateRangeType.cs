namespace AlviLin
{
    /// <summary>The date a resource scheduling date range filters on (GalvaBex's DateRangeControl).</summary>
    public enum DateRangeType
    {
        ShipDate,
        RequestedDate
    }
}
