namespace ZALDETIA.ActiveReports
{
    /// <summary>
    /// A printed quote report as the report form hands it to ReportFormIntegration.
    /// </summary>
    public class ActiveReportDocument
    {
    }
}
