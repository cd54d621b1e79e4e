namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// A configurable quote header field as BeforeConfigurableFieldAdded sees it.
    /// </summary>
    public class BaseQuoteHeaderFieldWriteable
    {
    }
}
