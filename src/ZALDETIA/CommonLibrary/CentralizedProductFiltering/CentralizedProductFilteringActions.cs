namespace ZALDETIA.CommonLibrary.CentralizedProductFiltering
{
    /// <summary>
    /// What a centralized product filter rule does with its object; stored by number ("Action").
    /// </summary>
    public enum CentralizedProductFilteringActions
    {
        none = 0,
        hide = 1,
        show = 2
    }
}
