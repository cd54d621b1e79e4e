namespace ZALDETIA.View
{
    /// <summary>
    /// The kind of data a view is defined over.
    /// </summary>
    public enum ViewTypes
    {
        RealTime,
    }
}
