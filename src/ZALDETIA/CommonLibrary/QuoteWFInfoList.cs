namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Quote workflows, as listed for a user.
    /// </summary>
    public class QuoteWFInfoList : System.Collections.Generic.List<QuoteWFInfo>
    {
    }
}
