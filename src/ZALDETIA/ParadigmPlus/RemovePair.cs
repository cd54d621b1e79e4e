namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// Which member of a truncation piece's pair is removed, if any.
    /// </summary>
    public enum RemovePair
    {
        None,
        Inside,
        Outside
    }
}
