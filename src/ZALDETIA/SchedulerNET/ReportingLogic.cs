using System.Collections;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using ReportPrinting;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// Prints or previews scheduler reports over a data file already written (DataSourcePath).
    /// Stand-in for the report engine: each report prints as its name followed by the data file's
    /// text.
    /// </summary>
    public class ReportingLogic : IReportMaker
    {
        private readonly ArrayList m_alReports;
        private ArrayList m_alToPrint;

        public ReportingLogic(BaseDataAccess DataAccess, object Session, SchedulerConfiguration Config, ArrayList Reports, object Parameters)
        {
            m_alReports = Reports ?? new ArrayList();
        }

        /// <summary>The XML file the reports read their data from.</summary>
        public string DataSourcePath { get; set; }

        public void PrintReportsWithoutCreatingData(ArrayList Reports)
        {
            m_alToPrint = Reports ?? m_alReports;
            using (ReportDocument oDoc = new ReportDocument())
            {
                oDoc.ReportMaker = this;
                oDoc.Print();
            }
        }

        public void ViewReportWithoutCreatingData(ActiveReport Report)
        {
            m_alToPrint = new ArrayList { Report };
            using (ReportDocument oDoc = new ReportDocument())
            using (PrintPreviewDialog oPreview = new PrintPreviewDialog())
            {
                oDoc.ReportMaker = this;
                oPreview.Document = oDoc;
                oPreview.ShowDialog();
            }
        }

        public void MakeDocument(ReportDocument reportDocument)
        {
            string sData = File.Exists(DataSourcePath) ? File.ReadAllText(DataSourcePath) : "";
            foreach (ActiveReport oReport in m_alToPrint)
            {
                reportDocument.AddText(oReport.Name);
                reportDocument.AddText(sData);
            }
        }
    }
}
