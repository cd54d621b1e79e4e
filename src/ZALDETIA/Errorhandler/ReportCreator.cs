using ReportPrinting;

namespace ZALDETIA.Errorhandler
{
	/// <summary>
	/// Makes the printed error report: the general information, then each exception level.
	/// </summary>
	internal class ReportCreator : IReportMaker
	{
		private ErrorInformation m_oErrorInformation;

		public ReportCreator(ErrorInformation Error)
		{
			m_oErrorInformation = Error;
		}

		public void MakeDocument(ReportDocument reportDocument)
		{
			GeneralErrorInformation g = m_oErrorInformation.GeneralErrorInformation;
			reportDocument.AddText(g.Application + " " + g.Version);
			// Date prints in the current culture of the printing machine, not the stored
			// DateFormat. A null field prints as empty.
			reportDocument.AddText(g.Date.ToString() + "  " + g.Region + "  " + g.TimeZone);
			foreach (ExceptionErrorInformation e in m_oErrorInformation.ExceptionErrorInformations)
			{
				reportDocument.AddText(string.Empty);
				reportDocument.AddText(e.Level + ": " + e.Type + " " + e.Target);
				reportDocument.AddText(e.Message);
				reportDocument.AddText(e.StackTrace);
			}
		}
	}
}
