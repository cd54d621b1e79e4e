// Stand-in for the ReportPrinting library's IReportMaker: fills a ReportDocument before it prints.
namespace ReportPrinting
{
    public interface IReportMaker
    {
        void MakeDocument(ReportDocument reportDocument);
    }
}
