namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Where a call or a line comes from. It travels by its integer value; DEFAULT (zero) is the
    /// value when nothing was given.
    /// </summary>
    public enum UserContexts
    {
        DEFAULT = 0,
        CLIENT,
        BusinessLogicLayer
    }
}
