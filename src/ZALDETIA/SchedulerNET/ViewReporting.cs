using System.Collections;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// Picks the reports to print for a scheduler screen.
    /// </summary>
    public static class ViewReporting
    {
        /// <summary>
        /// The reports (ActiveReport) of the list in order, main reports and their sub reports;
        /// Found tells whether the list holds a main report.
        /// </summary>
        public static ArrayList GetReportAndSubReports(ArrayList Reports, out bool Found, SchedulerActiveReportTypes ReportType)
        {
            ArrayList oResult = new ArrayList();
            Found = false;
            if (Reports == null)
                return oResult;
            foreach (object oItem in Reports)
            {
                ActiveReport oReport = oItem as ActiveReport;
                if (oReport == null)
                    continue;
                if (!oReport.SubReport)
                    Found = true;
                oResult.Add(oReport);
            }
            return oResult;
        }
    }
}
